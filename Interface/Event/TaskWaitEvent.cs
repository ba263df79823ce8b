using QuaviTix.Tasks;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until a task has completed (in any way). A task cannot be cut short, so interrupting
    /// does nothing.
    /// </summary>
    public class TaskWaitEvent : WaitEvent
    {
        private readonly Task _task;

        public TaskWaitEvent(Task task)
        {
            _task = task;
        }

        public override bool IsFinished
        {
            get { return _task.IsCompleted; }
        }

        public override void Interrupt()
        {
        }
    }
}
