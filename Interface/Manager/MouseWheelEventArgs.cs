using System;
using QuaviTix;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// The mouse wheel turned: by how much, and where the pointer was.
    /// </summary>
    public class MouseWheelEventArgs : EventArgs
    {
        public MouseWheelEventArgs(double scrollDelta, Point point)
        {
            ScrollDelta = scrollDelta;
            Point = point;
        }

        public double ScrollDelta { get; private set; }

        public Point Point { get; private set; }
    }
}
