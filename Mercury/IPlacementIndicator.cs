/*
 * Placement slot marker for one PlaceableType and IPlacement. It can be hidden, marked occupied or
 * unoccupied, and have its collider preserved or re-enabled.
 */
using Imagine.Mercury.JungleHabitat;

namespace Imagine.Mercury
{
    public interface IPlacementIndicator
    {
        void Hide();
        void Occupied();
        bool IsOccupied { get; }
        PlaceableType PlaceableType { get; }
        IPlacement Placement { get; }
        void UnOccupied();
        void PreserveCollider(bool preserveCollider);

        void EnableCollider();
    }
}
