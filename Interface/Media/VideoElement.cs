using Imagine.Interface.Primitives;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// A loaded video: the movie texture, or the path/bytes a native movie plug-in plays from.
    /// </summary>
    public class VideoElement : MediaElement
    {
        public VideoElement(IMovieTexture movieTexture, string videoPath, byte[] data)
        {
            MovieTexture = movieTexture;
            VideoPath = videoPath;
            Data = data;
        }

        public IMovieTexture MovieTexture { get; private set; }

        public string VideoPath { get; private set; }

        public byte[] Data { get; private set; }

        public override void Dispose()
        {
            if (MovieTexture != null)
                MovieTexture.Dispose();
            MovieTexture = null;
            Data = null;
        }
    }
}
