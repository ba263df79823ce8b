using System;
using Imagine.Interface.Event;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// Base of the loaders that get one media record's element, from the built-in resources or by
    /// download. Load starts loading; CheckDownloadStatus is polled until it is done; LoadCompleted
    /// is raised with the element when it is there.
    /// </summary>
    public abstract class MediaElementLoader : IMediaElementLoader, IDisposable
    {
        public event EventHandler<MediaLoadCompletedEventArgs> LoadCompleted;

        /// <summary>
        /// The loaded element, or null while it is not loaded.
        /// </summary>
        public MediaElement MediaElement { get; protected set; }

        /// <summary>
        /// Set when the element is another loader's (the stub's), which is not disposed here.
        /// </summary>
        protected bool SharesMediaElement { get; set; }

        public abstract void Load();

        public abstract bool CheckDownloadStatus();

        /// <summary>
        /// Writes streamed media to the local cache.
        /// </summary>
        public abstract void EnsureCached();

        /// <summary>
        /// Drops the loaded element so the next Load fetches it again.
        /// </summary>
        public abstract void MarkForRedownload();

        /// <summary>
        /// The element LoadCompleted was last raised with.
        /// </summary>
        private MediaElement _announcedElement;

        /// <summary>
        /// Raised once per loaded element: the downloaders call this on every poll once loaded, and
        /// a video's handler starts its movie anew each time.
        /// </summary>
        protected void FireDownloadCompletedEvent()
        {
            if (MediaElement == _announcedElement)
                return;
            _announcedElement = MediaElement;
            var handler = LoadCompleted;
            if (handler != null)
                handler(this, new MediaLoadCompletedEventArgs { MediaElement = MediaElement });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && MediaElement != null && !SharesMediaElement)
            {
                MediaElement.Dispose();
                MediaElement = null;
            }
        }
    }
}
