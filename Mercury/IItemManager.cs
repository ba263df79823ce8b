using System.Collections.Generic;

namespace Imagine.Mercury
{
    /// <summary>
    /// An interface for the database for avatar parts and varki. Covers data fetching and selection.
    /// </summary>
    public interface IItemManager
    {
        /// <summary>
        /// Items are keyed by an int, like the ids in IGalleryManager and IPurchaseManager.
        /// </summary>
        ItemData FetchData(int ID);
        List<ItemData> FetchAllData();
        ItemData FetchRandomData();
    }
}
