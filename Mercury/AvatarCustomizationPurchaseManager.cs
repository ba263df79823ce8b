/*
 * Keeps the student's purchased avatar items as lists of ids keyed by item type. The data is
 * loaded once from student data and written back under the same key after each change. The
 * constructor fills one empty list per enum value and starts the download. OnDataDownloaded tells
 * listeners when the stored lists have replaced these defaults.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using QuaviTix.Extensions;
using System;
using System.Collections.Generic;

namespace Imagine.Mercury
{
    public class AvatarCustomizationPurchaseManager : IPurchaseManager
    {
        public AvatarCustomizationPurchaseManager(IStudentDataProvider studentDataProvider, IRandomFactory randomFactory)
        {
            _studentDataProvider = studentDataProvider;
            _randomFactory = randomFactory;
            _purchases = new Dictionary<string, List<int>>();
            // Keys come from casting each index from 0 to n-1 to the enum, so they are the names
            // of those values.
            for (int i = 0; i < Enum.GetValues(typeof(AvatarCustomizationItemType)).Length; i++)
            {
                _purchases.Add(((AvatarCustomizationItemType)i).ToString(), new List<int>());
            }
            _studentDataProvider.OnGetValueCompleted += StudentDataDownloaded;
            _studentDataProvider.GetValueAsync(StudentDataKey.AvatarCustomizationPurchases.ToString());
        }

        public event Action OnDataDownloaded
        {
            add
            {
                // A listener added after the download has finished is called at once and is still
                // kept for any later raise.
                if (_isDataDownloaded)
                    value();
                _onDataDownloaded += value;
            }
            remove
            {
                _onDataDownloaded -= value;
            }
        }

        public bool CheckIfPurchased(string type, int id)
        {
            // An unknown type gets an empty list, which is saved right away, before the lookup.
            if (!_purchases.ContainsKey(type))
            {
                _purchases.Add(type, new List<int>());
                _studentDataProvider.SetValueAsync(StudentDataKey.AvatarCustomizationPurchases.ToString(), _purchases);
            }
            return _purchases[type].Contains(id);
        }

        public int GetRandomPurchase(string type)
        {
            if (!_purchases.ContainsKey(type))
            {
                _purchases.Add(type, new List<int>());
                _studentDataProvider.SetValueAsync(StudentDataKey.AvatarCustomizationPurchases.ToString(), _purchases);
            }
            if (_purchases[type].Count < 1)
            {
                // -1 means no item of this type has been bought.
                return -1;
            }
            // Whatever Next returns for the list's count is used as the index into that type's
            // list.
            int partyId = _randomFactory.Next(_purchases[type].Count);
            return _purchases[type][partyId];
        }

        private void StudentDataDownloaded(object sender, StudentDataProviderEventArgs e)
        {
            if (e.Success)
            {
                Dictionary<string, List<int>> value = e.GetValue<Dictionary<string, List<int>>>();
                if (value != null)
                {
                    // A successful download replaces the whole dictionary, so types found only in
                    // the defaults are absent until CheckIfPurchased or GetRandomPurchase adds
                    // them again. A failed download keeps the defaults and never raises
                    // OnDataDownloaded.
                    _purchases = value;
                }
                _isDataDownloaded = true;
                _onDataDownloaded.RaiseAction();
            }
        }

        public void MassPurchase(string type, List<int> ids)
        {
            for (int i = 0; i < ids.Count; i++)
            {
                // The type must already be a key, because the dictionary indexer throws for an
                // unknown one. Ids that are already owned are skipped, so duplicates in ids are
                // added only once.
                if (!_purchases[type].Contains(ids[i]))
                {
                    _purchases[type].Add(ids[i]);
                }
            }
            // Saves once after the loop, even when nothing new was added.
            _studentDataProvider.SetValueAsync(StudentDataKey.AvatarCustomizationPurchases.ToString(), _purchases);
        }

        public void ItemPurchased(string type, int id)
        {
            if (!_purchases[type].Contains(id))
            {
                _purchases[type].Add(id);
                // Saves only when the id was new.
                _studentDataProvider.SetValueAsync(StudentDataKey.AvatarCustomizationPurchases.ToString(), _purchases);
            }
        }

        event Action _onDataDownloaded;

        IStudentDataProvider _studentDataProvider;
        IRandomFactory _randomFactory;
        bool _isDataDownloaded;
        Dictionary<string, List<int>> _purchases;
    }
}
