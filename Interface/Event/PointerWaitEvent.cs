using Imagine.Activities.Sprites;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until the pointer has run its path sequence to its end (its path no longer plays) or
    /// is stopped; a paused pointer is still waited on. Interrupting stops the pointer.
    /// </summary>
    public class PointerWaitEvent : WaitEvent
    {
        private readonly Pointer _pointer;

        public PointerWaitEvent(Pointer pointer)
        {
            _pointer = pointer;
        }

        public override bool IsFinished
        {
            get { return !_pointer.IsPaused && !_pointer.IsPlaying; }
        }

        public override void Interrupt()
        {
            _pointer.Stop();
        }
    }
}
