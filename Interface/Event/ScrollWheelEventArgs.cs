using System;
using QuaviTix;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when the scroll wheel turns over a sprite: where the pointer was and how far the
    /// wheel turned (in ticks; positive is away from the user).
    /// </summary>
    public class ScrollWheelEventArgs : EventArgs
    {
        public Point Point { get; set; }

        public float Delta { get; set; }
    }
}
