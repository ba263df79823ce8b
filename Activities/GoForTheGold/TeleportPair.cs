/*
 * Links two map points; GetTeleportForMap builds one pair for each teleporter on a map.
 */
using QuaviTix;

namespace Imagine.Activities.GoForTheGold
{
    public struct TeleportPair
    {
        public Point Location1;
        public Point Location2;

        public TeleportPair(Point location1, Point location2)
        {
            Location1 = location1;
            Location2 = location2;
        }
    }
}
