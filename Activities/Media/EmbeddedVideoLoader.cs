/*
 * Loads a bundled movie from the embedded path and wraps it in a VideoElement, passing null for
 * the other two arguments. The element is created once, and then base Load fires completion.
 */
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Media
{
    public class EmbeddedVideoLoader : EmbeddedMediaLoader
    {
        public EmbeddedVideoLoader(MediaElementLoaderDependencies dependencies, VideoRecord videoRecord)
            : base(dependencies, videoRecord)
        {
        }

        public override void Load()
        {
            if (!CheckDownloadStatus())
            {
                IMovieTexture movie = null;
                movie = ResourceLoader.LoadMovie(EmbeddedPath);
                MediaElement = new VideoElement(movie, null, null);
            }

            base.Load();
        }
    }
}
