/*
 * Creates store item objects from prefabs loaded by name through the asset loader, loading each
 * name at most once and keeping the prefab in a cache for later copies.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
    public class StorePrefabFactory : IStorePrefabFactory
    {
        private IAssetLoader _assetLoader;
        private Dictionary<string, GameObject> _placeableItemCache = new Dictionary<string, GameObject>();

        public StorePrefabFactory(IAssetLoader assetLoader)
        {
            _assetLoader = assetLoader;
        }

        public GameObject CreateItemGameObject(string itemPrefabName)
        {
            // Places the copy at the origin with no rotation and unit scale.
            return CreateItemGameObject(itemPrefabName, Vector3.zero, Quaternion.identity, Vector3.one);
        }

        public GameObject CreateItemGameObject(string itemPrefabName, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            if (!_placeableItemCache.ContainsKey(itemPrefabName))
            {
                PreLoad(itemPrefabName);
            }

            // If the loader returned null the name is never cached, so this lookup throws
            // KeyNotFoundException.
            GameObject itemCreated = Object.Instantiate<GameObject>(_placeableItemCache[itemPrefabName]);
            itemCreated.transform.position = position;
            itemCreated.transform.rotation = rotation;
            itemCreated.transform.localScale = scale;

            // Unity names copies with a (Clone) suffix; removing it turns Bench(Clone) back into
            // Bench.
            itemCreated.name = itemCreated.name.Substring(0, itemCreated.name.Length - "(Clone)".Length);
            return itemCreated;
        }

        private void PreLoad(string itemName)
        {
            if (_placeableItemCache.ContainsKey(itemName))
                return;

            GameObject loadedItem = _assetLoader.StoreItem(itemName);
            if (loadedItem == null)
                return;

            _placeableItemCache.Add(itemName, loadedItem);
        }
    }
}
