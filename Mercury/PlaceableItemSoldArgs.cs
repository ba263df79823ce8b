using System;
using Imagine.Mercury.JungleHabitat;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: the habitat item sold back and the booster bits it
    /// refunds.
    /// </summary>
    public class PlaceableItemSoldArgs : EventArgs
    {
        public HabitatPlaceableItem Item;
        public int SellbackValue;

        public PlaceableItemSoldArgs(HabitatPlaceableItem item, int sellbackValue)
        {
            this.Item = item;
            this.SellbackValue = sellbackValue;
        }
    }
}
