using Imagine.Interface.Media;

namespace Imagine.Activities.Media
{
    /// <summary>
    /// Downloads a video from the media servers; a video that cannot be had plays the stub's.
    /// </summary>
    public class VideoDownloader : MediaDownloader
    {
        public VideoDownloader(MediaElementLoaderDependencies dependencies, VideoRecord videoRecord)
            : base(dependencies, videoRecord)
        {
        }

        protected override void DownloadSucceeded()
        {
            MediaElement = new VideoElement(WebClient.Movie, MediaPath, WebClient.Bytes);
        }

        protected override void DownloadFailed()
        {
            MediaElement = Stub.VideoElementLoader.MediaElement;
            SharesMediaElement = true;
        }
    }
}
