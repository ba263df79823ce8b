using Imagine.Activities.Sprites;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until the pointer has finished running its path sequence; a paused pointer is still
    /// waited on. Interrupting stops the pointer.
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
            get { return !_pointer.HasStartBeenCalled; }
        }

        public override void Interrupt()
        {
            _pointer.Stop();
        }
    }
}
