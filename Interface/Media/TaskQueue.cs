using System;
using QuaviTix.Tasks;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// Collects tasks and runs continuations once all of them have finished. Tasks are added
    /// first, then DoneCollectingTasks says no more are coming; only after that can the queue
    /// finish. If any task fails, the queue fails with that task's exception.
    /// </summary>
    public class TaskQueue
    {
        private readonly object _lock = new object();
        private readonly TaskCompletionSource<object> _completion = new TaskCompletionSource<object>();
        private int _pending;
        private bool _doneCollecting;
        private bool _finished;
        private Exception _failure;

        public void Add(Task task)
        {
            lock (_lock)
            {
                _pending++;
            }
            task.ContinueWith(finished =>
            {
                lock (_lock)
                {
                    _pending--;
                    if (finished.IsFaulted && _failure == null)
                        _failure = finished.Exception;
                }
                TryFinish();
            });
        }

        public Task ContinueWith(Action<Task> continuation, TaskContinuationOptions options)
        {
            return _completion.Task.ContinueWith(continuation, options);
        }

        public void DoneCollectingTasks()
        {
            lock (_lock)
            {
                _doneCollecting = true;
            }
            TryFinish();
        }

        private void TryFinish()
        {
            Exception failure;
            lock (_lock)
            {
                if (_finished || !_doneCollecting || _pending > 0)
                    return;
                _finished = true;
                failure = _failure;
            }

            if (failure != null)
                _completion.SetException(failure);
            else
                _completion.SetResult(null);
        }
    }
}
