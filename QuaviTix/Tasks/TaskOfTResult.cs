/*
 * Wraps a framework Task<TResult> so callers work with this library's Task type. The base class
 * wraps the same task. Each ContinueWith overload turns the options into framework options through
 * ToFramework and wraps the resulting framework task again, so chained calls stay in this
 * library's types.
 */
using System;

namespace QuaviTix.Tasks
{
    /// <summary>
    /// A piece of work that finishes later with a result.
    /// </summary>
    public class Task<TResult> : Task
    {
        private readonly System.Threading.Tasks.Task<TResult> _task;

        /// <summary>
        /// Only code in this assembly can wrap a framework task.
        /// </summary>
        internal Task(System.Threading.Tasks.Task<TResult> task)
            : base(task)
        {
            _task = task;
        }

        /// <summary>
        /// The result; waits for the task to finish, and throws if it faulted.
        /// </summary>
        public TResult Result { get { return _task.Result; } }

        public Task ContinueWith(Action<Task<TResult>> continuationAction)
        {
            return ContinueWith(continuationAction, TaskContinuationOptions.None);
        }

        public Task ContinueWith(Action<Task<TResult>> continuationAction, TaskContinuationOptions continuationOptions)
        {
            // The framework's own task argument is ignored. The callback receives this wrapper,
            // whose task has completed by the time the callback runs.
            return new Task(_task.ContinueWith(t => continuationAction(this), ToFramework(continuationOptions)));
        }

        public Task<TNewResult> ContinueWith<TNewResult>(Func<Task<TResult>, TNewResult> continuationFunction)
        {
            return ContinueWith(continuationFunction, TaskContinuationOptions.None);
        }

        public Task<TNewResult> ContinueWith<TNewResult>(Func<Task<TResult>, TNewResult> continuationFunction, TaskContinuationOptions continuationOptions)
        {
            // The value the function returns becomes the Result of the new wrapped task.
            return new Task<TNewResult>(_task.ContinueWith(t => continuationFunction(this), ToFramework(continuationOptions)));
        }
    }
}
