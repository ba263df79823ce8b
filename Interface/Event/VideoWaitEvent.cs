using Imagine.Activities.Sprites;
using Imagine.Interface.Media;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until a video has played to its end; a paused video is still waited on.
    /// Interrupting stops the video.
    /// </summary>
    public class VideoWaitEvent : WaitEvent
    {
        private readonly Video _video;

        public VideoWaitEvent(Video video)
        {
            _video = video;
        }

        public override bool IsFinished
        {
            get { return !_video.HasStartBeenCalled; }
        }

        public override void Interrupt()
        {
            _video.Stop();
        }
    }
}
