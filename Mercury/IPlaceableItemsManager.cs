/*
 * Answers whether placements remain for a PlaceableType, deletes placed items and is told of
 * destroyed items. IReady adds a readiness flag.
 */
using Imagine.Mercury.JungleHabitat;

namespace Imagine.Mercury
{
    public interface IPlaceableItemsManager : IReady
    {
        bool PlacementsAvailable(PlaceableType placeableType);

        void PlaceableTypeUpdateRequested(PlaceableType placeableType);

        void DeleteAllPlacedItems();

        void Initialize();

        /// <summary>
        /// Read-only count of items that are currently being placed.
        /// </summary>
        int NumberOfItemsBeingPlaced { get; }

        void ItemDestroyed(HabitatPlaceableItem item);
    }
}
