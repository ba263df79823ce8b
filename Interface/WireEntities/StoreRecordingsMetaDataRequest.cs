using Imagine.Interface.Framework;

namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// Tells the cloud which recordings a student made in an activity dataset before the audio is
    /// uploaded.
    /// </summary>
    public class StoreRecordingsMetaDataRequest
    {
        public string Activity { get; set; }

        public int DataSetNum { get; set; }

        public string Product { get; set; }

        public RecordingMetaData[] RecordingDatas { get; set; }
    }
}
