using System;
using QuaviTix;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Carries a location, for example where a dragged sprite is while it coasts.
    /// </summary>
    public class LocationArgs : EventArgs
    {
        public LocationArgs(Point location)
        {
            Location = location;
        }

        public Point Location { get; private set; }
    }
}
