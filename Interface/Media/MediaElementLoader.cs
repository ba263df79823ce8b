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
        /// Each handler hears of the load once: a loader is polled, and so raises this, again and
        /// again once it is done (a video would start its player anew each time).
        /// </summary>
        protected void FireDownloadCompletedEvent()
        {
            var handler = LoadCompleted;
            LoadCompleted = null;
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
