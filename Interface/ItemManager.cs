using System.Collections.Generic;
using System.Linq;
using Imagine.Mercury;
using UnityEngine;

namespace Imagine.Interface
{
    /// <summary>
    /// Holds the items set up on it in the scene and looks them up by id.
    /// </summary>
    public abstract class ItemManager : MonoBehaviour, IItemManager
    {
        public List<ItemData> Items = new List<ItemData>();

        /// <summary>
        /// The item with the id, or null.
        /// </summary>
        public ItemData FetchData(int ID)
        {
            return Items.FirstOrDefault(item => item.ID == ID);
        }

        public List<ItemData> FetchAllData()
        {
            return Items;
        }

        /// <summary>
        /// Any one of the items, or null when there are none.
        /// </summary>
        public ItemData FetchRandomData()
        {
            if (Items.Count == 0)
                return null;
            return Items[UnityEngine.Random.Range(0, Items.Count)];
        }
    }
}
