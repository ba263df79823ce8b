using System;
using Imagine.Mercury.JungleHabitat;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: the habitat item being placed or just placed.
    /// </summary>
    public class PlaceableItemArgs : EventArgs
    {
        public HabitatPlaceableItem Item;

        public PlaceableItemArgs(HabitatPlaceableItem item)
        {
            this.Item = item;
        }
    }
}
