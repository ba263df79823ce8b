/*
 * Base class for loaders whose media ships inside the application, so there is nothing to
 * download, cache or fetch again. The resource path is fixed in the constructor from the record's
 * name and Md5Url. Subclasses build MediaElement in Load and call base.Load, which fires
 * completion.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Media
{
    public abstract class EmbeddedMediaLoader : MediaElementLoader
    {
        protected ILogger Logger;
        protected MediaPathResolver MediaPathResolver;
        protected readonly IResourceLoader ResourceLoader;
        protected string EmbeddedPath;
        protected readonly IStub Stub;

        protected EmbeddedMediaLoader(MediaElementLoaderDependencies dependencies, MediaRecord mediaRecord)
        {
            Logger = dependencies.Logger;
            MediaPathResolver = dependencies.MediaPathResolver;
            ResourceLoader = dependencies.ResourceLoader;
            Stub = dependencies.Stub;

            EmbeddedPath = MediaPathResolver.BuildEmbeddedPath(mediaRecord.Name, mediaRecord.Md5Url);
        }

        /// <summary>
        /// Embedded resources need no disk cache, so this does nothing.
        /// </summary>
        public override void EnsureCached()
        {
        }

        /// <summary>
        /// Here "downloaded" only means the element has been built. MarkForRedownload leaves the
        /// element in place, so it stays built.
        /// </summary>
        public override bool CheckDownloadStatus()
        {
            return MediaElement != null;
        }

        public override void MarkForRedownload()
        {
        }

        public override void Load()
        {
            FireDownloadCompletedEvent();
        }
    }
}
