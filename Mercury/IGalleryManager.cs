using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// An interface to manage the galleries, which allow rewards to be earned or varki to be purchased.
    /// </summary>
    public interface IGalleryManager
    {
        /// <summary>
        /// OnItemSelected carries no id; read CurrentItemID inside the handler to find the item.
        /// </summary>
        event Action OnItemSelected;

        int CurrentItemID { get; }
        /// <summary>
        /// Both properties are get-only for callers of this interface.
        /// </summary>
        int SlotsPurchased { get; }

        /// <summary>
        /// Sets an item's id
        /// </summary>
        void SetItem(int id);
        /// <summary>
        /// Purchases an additional gallery slot
        /// </summary>
        void PurchaseSlot(int id);
        /// <summary>
        /// Saves all gallery items to a permanent database.
        /// </summary>
        void SaveAllItems();
    }
}
