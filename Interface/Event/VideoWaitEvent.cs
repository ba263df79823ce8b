using Imagine.Activities.Sprites;
using Imagine.Interface.Media;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until a video has played to its end (its Finished event) or is stopped; a paused
    /// video is still waited on. Interrupting stops the video.
    /// </summary>
    public class VideoWaitEvent : WaitEvent
    {
        private readonly Video _video;
        private bool _ended;

        public VideoWaitEvent(Video video)
        {
            _video = video;
            _video.Finished += (sender, e) => _ended = true;
        }

        public override bool IsFinished
        {
            get { return _ended || !_video.HasStartBeenCalled; }
        }

        public override void Interrupt()
        {
            _video.Stop();
        }
    }
}
