/*
 * Reads the jungle habitat store JSON once at construction and turns it into two lookup tables.
 * One maps prefab name to placeable type and price, and the other maps placeable type to a prefab
 * name. Later queries are plain dictionary reads, and the sellback value is derived from the price
 * at half rate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Imagine.Mercury
{
    public class StoreItemData {

        public JungleHabitat.PlaceableType PlaceableType { get; private set; }
        public int Price { get; private set; }

        public StoreItemData(JungleHabitat.PlaceableType placeableType, int price) {
            PlaceableType = placeableType;
            Price = price;
        }
    }

    public class JungleHabitatStoreInfo : IStoreInfo {
        private const float SELLBACK_RATE = 0.50f;
        private IAssetLoader _assetLoader;
        private Dictionary<string, StoreItemData> _storeItemData = new Dictionary<string, StoreItemData>();
        private Dictionary<JungleHabitat.PlaceableType, string> _typesToNames = new Dictionary<JungleHabitat.PlaceableType, string>();

        public JungleHabitatStoreInfo(IAssetLoader assetLoader) {

            _assetLoader = assetLoader;

            JungleHabitatStore store = _assetLoader.DeserializeLocalFile<JungleHabitatStore>(_assetLoader.JungleHabitatStoreDataPath);
            foreach (StoreButtonData storeButton in store.StoreButtons) {
                // Enum.IsDefined with a string matches member names exactly and case-sensitively,
                // so a button with an unknown or differently cased type is skipped, and the
                // Enum.Parse after it cannot fail.
                if (!Enum.IsDefined(typeof(JungleHabitat.PlaceableType), storeButton.PlaceableType)) {
                    continue;
                }
                JungleHabitat.PlaceableType placeableType = (JungleHabitat.PlaceableType)Enum.Parse(typeof(JungleHabitat.PlaceableType), storeButton.PlaceableType);
                // Dictionary.Add throws ArgumentException on a repeated prefab name, which aborts
                // construction.
                _storeItemData.Add(storeButton.PrefabName, 
                                   new StoreItemData(placeableType, storeButton.Price));

                // When several prefabs share a type, the first prefab in file order is the one
                // TypeToName returns.
                if (!_typesToNames.ContainsKey(placeableType)) {
                    _typesToNames.Add(placeableType, storeButton.PrefabName);
                }
            }
        }

        public JungleHabitat.PlaceableType NameToType(string prefabName) {
            // An unknown name throws KeyNotFoundException, and NameToPrice and TypeToName behave
            // the same way for missing keys.
            return _storeItemData[prefabName].PlaceableType;
        }

        public int NameToPrice(string prefabName) {
            return _storeItemData[prefabName].Price;
        }

        public int NameToSellbackValue(string prefabName) {
            // The cast truncates, so a price of 25 gives 12.5 and a sellback value of 12.
            return (int)(NameToPrice(prefabName) * SELLBACK_RATE);
        }

        public string TypeToName(JungleHabitat.PlaceableType type) {
            return _typesToNames[type];
        }
    }
}
