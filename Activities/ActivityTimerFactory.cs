/*
 * Builds ActivityTimer instances that all share one injected clock, state manager and pause
 * manager, either with no settings or with an interval, a handler and a repeat flag.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;

namespace Imagine.Activities
{
    public class ActivityTimerFactory : IActivityTimerFactory
    {
        private readonly IDateTime _dateTime;
        private readonly StateManager _stateManager;
        private readonly PauseManager _pauseManager;

        public ActivityTimerFactory(IDateTime dateTime, StateManager stateManager, PauseManager pauseManager)
        {
            _dateTime = dateTime;
            _stateManager = stateManager;
            _pauseManager = pauseManager;
        }

        public Interface.Framework.IActivityTimer Create()
        {
            var at = new ActivityTimer(_dateTime, _stateManager, _pauseManager);
            return at;
        }

        /// <summary>
        /// The second overload passes the pause manager as the last constructor argument, after the
        /// interval, handler and repeat flag.
        /// </summary>
        public Interface.Framework.IActivityTimer Create(int interval, ActivityTimerEventHandler activityTimerEventHandler, bool repeats)
        {
            var at = new ActivityTimer(_dateTime, _stateManager, interval, activityTimerEventHandler, repeats, _pauseManager);
            return at;
        }

    }
}
