/*
 * Queues one or more recordings for upload in a single call.
 */
namespace Imagine.Interface.Framework
{
    public interface IRecordingsUploader
    {
        void QueueRecording(params RecordingInfo[] recordingInfos);
    }
}
