using System;

namespace Assets.Plugins.Uniject.Implementation
{
    /// <summary>
    /// A callback that becomes due once the accumulated running time strictly exceeds the delay.
    /// </summary>
    public class DelayedAction : IDisposable
    {
        /// <summary>
        /// The current delay in seconds.
        /// </summary>
        private float _currentlyRunningTime;

        private readonly float _timeToDelay;

        /// <summary>
        /// The Action delegate that will be executed when the timer is over.
        /// </summary>
        private Action _actionToPerform;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelayedAction"/> class.
        /// </summary>
        /// <param name="delayedAction">The delayed action.</param>
        /// <param name="timeToDelay">The time to delay.</param>
        /// <exception cref="System.ArgumentException">Invalid argument passed. Action must be non-null, and timeToDelay must be a positive number.</exception>
        public DelayedAction(Action delayedAction, float timeToDelay)
        {
            // A delay of zero or less is rejected, so every action waits at least one Update.
            if (delayedAction == null || timeToDelay <= 0)
            {
                throw new ArgumentException("Invalid argument passed. Action must be non-null, and timeToDelay must be a positive number.");
            }

            _actionToPerform = delayedAction;
            _timeToDelay = timeToDelay;
            _currentlyRunningTime = 0;
        }

        public void IncrementRunningTime(float deltaTime)
        {
            _currentlyRunningTime += deltaTime;
        }

        public bool IsDone
        {
            // Strictly greater: with delay 1.0 and steps of 0.5 the action fires on the third
            // step, not the second.
            get { return _currentlyRunningTime > _timeToDelay; }
        }

        public void InvokeAction()
        {
            //of course, there's no reason NOT to have an action besides for someone just forgetting to call it
            if (_actionToPerform != null)
            {
                _actionToPerform();
            }
        }

        public void Dispose()
        {
            // Clearing the delegate makes a later InvokeAction a no-op.
            _actionToPerform = null;
        }
    }
}
