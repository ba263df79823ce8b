using QuaviTix.Tasks;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until a task has completed and then gives its result as <see cref="Value"/>. A task
    /// cannot be cut short, so interrupting does nothing.
    /// </summary>
    public class TaskWaitEvent<T> : WaitEvent
    {
        private readonly Task<T> _task;

        public TaskWaitEvent(Task<T> task)
        {
            _task = task;
        }

        /// <summary>
        /// The task's result; read it once the wait has finished.
        /// </summary>
        public T Value
        {
            get { return _task.Result; }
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
