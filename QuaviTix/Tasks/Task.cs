using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaviTix.Tasks
{
    /// <summary>
    /// A piece of work that finishes later. Wraps a framework task; continuations get this wrapper,
    /// so callers only ever see QuaviTix tasks.
    /// </summary>
    public class Task
    {
        private readonly System.Threading.Tasks.Task _task;

        internal Task(System.Threading.Tasks.Task task)
        {
            _task = task;
        }

        internal System.Threading.Tasks.Task InnerTask { get { return _task; } }

        public bool IsCompleted { get { return _task.IsCompleted; } }

        public bool IsFaulted { get { return _task.IsFaulted; } }

        public bool IsCanceled { get { return _task.IsCanceled; } }

        /// <summary>
        /// What made the task fault; null unless IsFaulted.
        /// </summary>
        public AggregateException Exception { get { return _task.Exception; } }

        public Task ContinueWith(Action<Task> continuationAction)
        {
            return ContinueWith(continuationAction, TaskContinuationOptions.None);
        }

        public Task ContinueWith(Action<Task> continuationAction, TaskContinuationOptions continuationOptions)
        {
            return new Task(_task.ContinueWith(t => continuationAction(this), ToFramework(continuationOptions)));
        }

        public Task<TResult> ContinueWith<TResult>(Func<Task, TResult> continuationFunction)
        {
            return ContinueWith(continuationFunction, TaskContinuationOptions.None);
        }

        public Task<TResult> ContinueWith<TResult>(Func<Task, TResult> continuationFunction, TaskContinuationOptions continuationOptions)
        {
            return new Task<TResult>(_task.ContinueWith(t => continuationFunction(this), ToFramework(continuationOptions)));
        }

        /// <summary>
        /// A task that has already finished with the given result.
        /// </summary>
        public static Task<TResult> FromResult<TResult>(TResult result)
        {
            return new Task<TResult>(System.Threading.Tasks.Task.FromResult(result));
        }

        /// <summary>
        /// A task that finishes when all the given tasks have finished.
        /// </summary>
        public static Task WhenAll(params Task[] tasks)
        {
            return WhenAll((IEnumerable<Task>)tasks);
        }

        public static Task WhenAll(IEnumerable<Task> tasks)
        {
            return new Task(System.Threading.Tasks.Task.WhenAll(tasks.Select(t => t._task)));
        }

        /// <summary>
        /// Continuations always run on the thread that completes the task (inline when it is
        /// already complete), as on the game's single thread, never queued to the thread pool.
        /// </summary>
        internal static System.Threading.Tasks.TaskContinuationOptions ToFramework(TaskContinuationOptions continuationOptions)
        {
            return (System.Threading.Tasks.TaskContinuationOptions)continuationOptions
                | System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously;
        }
    }
}
