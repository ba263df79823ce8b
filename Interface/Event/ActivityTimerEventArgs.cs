using System;
using Imagine.Interface.Framework;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when an activity timer fires; carries the timer.
    /// </summary>
    public class ActivityTimerEventArgs : EventArgs
    {
        public ActivityTimerEventArgs(IActivityTimer timer)
        {
            Timer = timer;
        }

        public IActivityTimer Timer { get; private set; }
    }
}
