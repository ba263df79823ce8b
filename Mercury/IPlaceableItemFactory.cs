/*
 * Builds habitat placeable items from a prefab name with an explicit position, rotation and scale.
 * It builds a Bananapult separately and sets up existing items.
 */
using Imagine.Mercury.JungleHabitat;
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IPlaceableItemFactory
    {
        HabitatPlaceableItem Create(IPlaceableItemsManager placeableItemsManager, string itemPrefabName,
            PlaceableType placeableType, Vector3 position, Quaternion rotation, Vector3 scale);
        /// <summary>
        /// Takes only a prefab name, with no transform values, unlike Create.
        /// </summary>
        Bananapult CreateBananapult(string itemPrefabName);

        void SetupPlaceableItem(HabitatPlaceableItem item);
    }
}
