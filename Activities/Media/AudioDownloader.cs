using Imagine.Interface.Media;

namespace Imagine.Activities.Media
{
    /// <summary>
    /// Downloads an audio clip from the media servers, keeping its bytes for the cue points; audio
    /// that cannot be had plays the stub's.
    /// </summary>
    public class AudioDownloader : MediaDownloader
    {
        public AudioDownloader(MediaElementLoaderDependencies dependencies, AudioRecord audioRecord)
            : base(dependencies, audioRecord)
        {
        }

        protected override void DownloadSucceeded()
        {
            MediaElement = new AudioElement(WebClient.AudioClip, WebClient.Bytes);
        }

        protected override void DownloadFailed()
        {
            MediaElement = Stub.AudioElementLoader.MediaElement;
            SharesMediaElement = true;
        }
    }
}
