using System;
using Imagine.Mercury.JungleHabitat;

namespace Imagine.Mercury
{
    /// <summary>
    /// Derives from ItemPurchasedArgs, so handlers written for plain item purchases also accept
    /// habitat item purchases and can see name and price.
    /// </summary>
    public class PlaceableItemPurchasedArgs : ItemPurchasedArgs
    {
        public PlaceableType PlaceableType;

        public PlaceableItemPurchasedArgs(string prefabName, int price, PlaceableType placeableType) : base(prefabName, price)
        {
            this.PlaceableType = placeableType;
        }
    }
}
