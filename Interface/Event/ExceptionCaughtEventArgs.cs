using System;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when the state manager catches an exception from activity code: the exception and a
    /// description of where it happened (activity, dataset, state, interaction).
    /// </summary>
    public class ExceptionCaughtEventArgs : EventArgs
    {
        public Exception Exception { get; set; }

        public string ExceptionInfo { get; set; }
    }
}
