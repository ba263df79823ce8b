/*
 * Holds purchase event data: a base type with the bought item's prefab name and price, and a hat
 * subtype that adds the hat type.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers.
    /// </summary>
    public class ItemPurchasedArgs : EventArgs
    {
        public string PrefabName;
        public int Price;

        public ItemPurchasedArgs(string prefabName, int price)
        {
            this.PrefabName = prefabName;
            this.Price = price;
        }
    }

    public class HatPurchasedArgs : ItemPurchasedArgs {
    

        public HatType HatType;

        /// <summary>
        /// The base constructor stores prefab name and price before HatType is assigned.
        /// </summary>
        public HatPurchasedArgs(string prefabName,int price, HatType hatType):base(prefabName,price)
        {
            HatType = hatType;
        }
    }
}
