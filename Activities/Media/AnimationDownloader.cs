using Imagine.Interface.Media;

namespace Imagine.Activities.Media
{
    /// <summary>
    /// Downloads an animation archive from the media servers and parses it; an animation that
    /// cannot be had plays the stub's.
    /// </summary>
    public class AnimationDownloader : MediaDownloader
    {
        private readonly ITarAnimationParser _tarAnimationParser;

        public AnimationDownloader(MediaElementLoaderDependencies dependencies, AnimationRecord animationRecord)
            : base(dependencies, animationRecord)
        {
            _tarAnimationParser = dependencies.TarAnimationParser;
        }

        protected override void DownloadSucceeded()
        {
            MediaElement = new AnimationElement(_tarAnimationParser, WebClient.Bytes, Stub);
        }

        protected override void DownloadFailed()
        {
            MediaElement = Stub.AnimationElementLoader.MediaElement;
            SharesMediaElement = true;
        }
    }
}
