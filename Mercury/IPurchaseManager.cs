using System;
using System.Collections.Generic;

namespace Imagine.Mercury
{
    /// <summary>
    /// Handles all purchases relevant to the avatars, including rewards.
    /// </summary>
    public interface IPurchaseManager
    {
        event Action OnDataDownloaded;

        /// <summary>
        /// Every member identifies an item by a string type together with an int id.
        /// </summary>
        void MassPurchase(string type, List<int> ids);
        void ItemPurchased(string type, int id);
        bool CheckIfPurchased(string type, int id);
        int GetRandomPurchase(string type);
    }
}
