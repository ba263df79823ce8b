using System.Collections.Generic;
using QuaviTix;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The layout of FreeTheAliens' twelve doors, in door order: doors 1-4 on the back planet
    /// layer, 5-7, 8-10, then 11 and 12 on the front layer. The poof and the alien of a door
    /// appear at the door's location.
    /// </summary>
    /// <remarks>
    /// The coordinates are a working layout for this client: one row of doors per planet layer,
    /// rows lower down the screen for layers nearer the front, each door (and its alien) inside the
    /// 800-pixel-wide stage.
    /// </remarks>
    public class FreeTheAliensData
    {
        private static readonly Point LetterOffset = new Point(8, 8);

        public FreeTheAliensData()
        {
            Doors = new List<DoorData>
            {
                Door(1, 60, 180, 0), Door(2, 250, 170, 0), Door(3, 440, 170, 0), Door(4, 630, 180, 0),
                Door(5, 130, 290, 1), Door(6, 350, 280, 1), Door(7, 570, 290, 1),
                Door(8, 130, 400, 2), Door(9, 350, 390, 2), Door(10, 570, 400, 2),
                Door(11, 300, 510, 3),
                Door(12, 640, 510, 3)
            };
            PoofLocations = Doors.ConvertAll(d => d.Location);
            AlienLocations = Doors.ConvertAll(d => d.Location);
        }

        public List<DoorData> Doors { get; private set; }
        public List<Point> PoofLocations { get; private set; }
        public List<Point> AlienLocations { get; private set; }

        private static DoorData Door(int number, int x, int y, int layer)
        {
            // The reward plays just above its door, on a layer that rises towards the front.
            return new DoorData(number, new Point(x, y), LetterOffset, new Point(x - 20, y - 60), layer);
        }
    }
}
