using System;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Carries a point in time, for example when media finished downloading.
    /// </summary>
    public class DateTimeEventArgs : EventArgs
    {
        public DateTimeEventArgs(DateTime dateTime)
        {
            DateTime = dateTime;
        }

        public DateTime DateTime { get; private set; }
    }
}
