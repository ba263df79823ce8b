using System;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// The student was idle for the time-out; Times counts the time-outs so far.
    /// </summary>
    public class TimedOutEventArgs : EventArgs
    {
        public int Times { get; set; }
    }
}
