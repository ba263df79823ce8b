/*
 * Orders items ascending by level requirement, then price, then ordinal name; e.g. two level-3
 * items priced 10 and 20 put the cheaper one first.
 */
using System.Collections.Generic;

namespace Imagine.Mercury
{
   public class ItemSortByLevelThenPriceThenNameAscending : IComparer<ItemData>
    {
        public int Compare(ItemData a, ItemData b)
        {
            // A null on either side compares as equal rather than throwing.
            if (a == null || b == null) { return 0; }
            if (ReferenceEquals(a, b)) { return 0; }

            if (a.LevelReq < b.LevelReq) { return -1; }
            if (a.LevelReq > b.LevelReq) { return 1; }

            if (a.LevelReq == b.LevelReq)
            {
                if (a.Price < b.Price) { return -1; }
                if (a.Price > b.Price) { return 1; }
            }

            return string.CompareOrdinal(a.Name, b.Name);
        }
    }
}
