namespace Imagine.Interface.Event
{
    /// <summary>
    /// Something the state manager waits on. While any wait event is pending the activity script
    /// is paused; the state manager polls <see cref="IsFinished"/> every frame, drops finished
    /// events and calls <see cref="Interrupt"/> when the wait is cut short.
    /// </summary>
    public abstract class WaitEvent
    {
        public abstract bool IsFinished { get; }

        public abstract void Interrupt();

        /// <summary>
        /// A wait event that is finished from the start.
        /// </summary>
        public class EmptyWaitEvent : WaitEvent
        {
            public override bool IsFinished
            {
                get { return true; }
            }

            public override void Interrupt()
            {
            }
        }
    }
}
