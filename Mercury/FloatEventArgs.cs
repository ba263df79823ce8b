/*
 * Event arguments that carry one float, readable only after construction.
 */
using System;

namespace Imagine.Mercury
{
    public class FloatEventArgs : EventArgs
    {
        public FloatEventArgs(float value)
        {
            Value = value;
        }

        public float Value { get; private set; }
    }
}
