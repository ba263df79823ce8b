using System;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised on each step of an opacity fade with the opacity reached.
    /// </summary>
    public class OpacityFadeEventArgs : EventArgs
    {
        public OpacityFadeEventArgs(double currentOpacity)
        {
            CurrentOpacity = currentOpacity;
        }

        public double CurrentOpacity { get; private set; }
    }
}
