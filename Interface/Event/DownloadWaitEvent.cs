using Imagine.Interface.Sprites;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until a downloadable item reports that its media has downloaded. A download cannot be
    /// cut short, so interrupting does nothing. The state manager shows the loading overlay while
    /// such a wait is not downloaded.
    /// </summary>
    public class DownloadWaitEvent : WaitEvent
    {
        private readonly IDownloadable _downloadable;

        public DownloadWaitEvent(IDownloadable downloadable)
        {
            _downloadable = downloadable;
        }

        public virtual bool IsDownloaded
        {
            get { return _downloadable == null || _downloadable.IsDownloaded; }
        }

        public override bool IsFinished
        {
            get { return IsDownloaded; }
        }

        public override void Interrupt()
        {
        }
    }
}
