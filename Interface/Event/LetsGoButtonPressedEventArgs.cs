using System;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when the Let's Go button is pressed. SkippedType is set when the press skips ahead
    /// (null for a normal press).
    /// </summary>
    public class LetsGoButtonPressedEventArgs : EventArgs
    {
        public LetsGoButtonPressedEventArgs(PressEventArgs pressEventArgs, SkipType? skippedType = null)
        {
            PressEventArgs = pressEventArgs;
            SkippedType = skippedType;
        }

        public PressEventArgs PressEventArgs { get; private set; }

        public SkipType? SkippedType { get; private set; }
    }
}
