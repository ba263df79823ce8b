using Imagine.Activities.Sprites;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until an animation has played through to its last frame. Interrupting jumps the
    /// animation to its end.
    /// </summary>
    public class AnimationWaitEvent : WaitEvent
    {
        private readonly Animation _animation;

        public AnimationWaitEvent(Animation animation)
        {
            _animation = animation;
        }

        public override bool IsFinished
        {
            get { return _animation.AnimationCompleted; }
        }

        public override void Interrupt()
        {
            _animation.Interrupt();
        }
    }
}
