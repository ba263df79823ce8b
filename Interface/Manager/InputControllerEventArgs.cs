using System;
using QuaviTix;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// One input from the input controller: where it is now, where it was at the last input, and
    /// whether it ended a double tap.
    /// </summary>
    public class InputControllerEventArgs : EventArgs
    {
        public InputControllerEventArgs(Point inputPoint, Point lastInputPoint, bool inputWasDoubleTapped)
        {
            InputPoint = inputPoint;
            LastInputPoint = lastInputPoint;
            InputWasDoubleTapped = inputWasDoubleTapped;
        }

        public Point InputPoint { get; private set; }

        public Point LastInputPoint { get; private set; }

        public bool InputWasDoubleTapped { get; private set; }
    }
}
