/*
 * Event data holding a ToggleState set once by the constructor; its setter is private.
 */
using System;

namespace Imagine.Mercury
{
    public class TwoStateToggleEventArgs : EventArgs
    {
        public TwoStateToggleEventArgs(ToggleState state)
        {
            State = state;
        }

        public ToggleState State { get; private set; }
    }
}
