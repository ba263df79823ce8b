/*
 * Contract for making a loader per media record, registering a student's recording under a record,
 * forgetting it again, and reporting bytes downloaded.
 */
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// Makes media element loaders for media records.
    /// </summary>
    public interface IMediaElementLoaderFactory
    {
        IMediaElementLoader Create(MediaRecord record, MediaElementCreationFlags flags = MediaElementCreationFlags.None);
        IMediaElementLoader CreateRecording(AudioRecord record, IAudioClip recording);
        long GetBytesDownloaded();
        void Remove(AudioRecord record);
    }
}
