using System;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits a number of milliseconds on an activity timer, so the wait pauses with the activity.
    /// An interruptible wait finishes at once when interrupted; otherwise it runs its time out.
    /// </summary>
    public class TimerWaitEvent : WaitEvent
    {
        private readonly IActivityTimer _timer;
        private readonly bool _interruptible;
        private bool _fired;

        public TimerWaitEvent(IActivityTimerFactory activityTimerFactory, int interval, bool interruptible = false)
        {
            _interruptible = interruptible;
            _timer = activityTimerFactory.Create(interval, OnTimerFired, false);
            _timer.Start();
        }

        public override bool IsFinished
        {
            get { return _fired; }
        }

        public override void Interrupt()
        {
            if (!_interruptible || _fired)
                return;

            _fired = true;
            _timer.Dispose();
        }

        private void OnTimerFired(object sender, EventArgs e)
        {
            _fired = true;
            _timer.Dispose();
        }
    }
}
