using System;

namespace QuaviTix.Tasks
{
    /// <summary>
    /// Makes a task that the owner finishes by hand, with SetResult or SetException.
    /// </summary>
    public class TaskCompletionSource<TResult>
    {
        private readonly System.Threading.Tasks.TaskCompletionSource<TResult> _source = new System.Threading.Tasks.TaskCompletionSource<TResult>();
        private readonly Task<TResult> _task;

        public TaskCompletionSource()
        {
            _task = new Task<TResult>(_source.Task);
        }

        public Task<TResult> Task { get { return _task; } }

        /// <summary>
        /// Finishes the task with a result; throws if it has already finished.
        /// </summary>
        public void SetResult(TResult result)
        {
            _source.SetResult(result);
        }

        /// <summary>
        /// Finishes the task as faulted; throws if it has already finished.
        /// </summary>
        public void SetException(Exception exception)
        {
            _source.SetException(exception);
        }
    }
}
