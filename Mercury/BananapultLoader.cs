/*
 * Turns a banana bunch that has been placed inside this trigger into a "bananas loaded" event. The
 * constructor stores the event bus and placement indicator, and it sets the indicator to preserve
 * its collider before any hook can run. OnTriggerStay does all the work. Every other hook is
 * empty.
 */
namespace Imagine.Mercury
{
    using QuaviTix.Extensions;
    using Imagine.Mercury.Extensions;
    using Imagine.Mercury.JungleHabitat;
    using System;

    using UnityEngine;

    public class BananapultLoader : IDisposable, IMonoBehaviourHookReceiver
    {
        private IEventBus _eventBus;
        private IPlacementIndicator _placementIndicator;

        public BananapultLoader(IEventBus eventBus, IPlacementIndicator placementIndicator)
        {
            this._eventBus = eventBus;
            this._placementIndicator = placementIndicator;
            this._placementIndicator.PreserveCollider(true);
        }

        public void Dispose()
        {
        }

        public void Update() { }
        public void OnClick() { }
        public void OnPress() { }
        public void OnRelease() { }
        public void OnMouseDrag() { }

        public void OnTriggerExit(Collider other) { }
        public void OnTriggerEnter(Collider other) { }
        public void OnTriggerStay(Collider other)
        {
            var placeableItem = other.gameObject.GetHookReceiver<HabitatPlaceableItem>();

            // All three checks must pass. A collider without a HabitatPlaceableItem gives null,
            // other placeable types are skipped, and a bunch that is not yet Placed is ignored
            // until it is.
            if (placeableItem != null && placeableItem.PlaceableType == PlaceableType.Banana_Bunch && placeableItem.Placed)
            {
                // The indicator is marked unoccupied and hidden before the item is destroyed and
                // the event is raised.
                this._placementIndicator.UnOccupied();
                this._placementIndicator.Hide();
                placeableItem.DestroyItem();

                // The sender is null and the args are empty, so listeners learn only that a load
                // happened.
                this._eventBus.OnBananasLoaded.RaiseEvent(null, new EventArgs());
            }
        }

        public void OnCollisionEnter(Collision collision) { }
        public void OnCollisionExit(Collision collision) { }
        public void OnCollisionStay(Collision collision) { }
        public void OnDrawGizmosSelected() { }
    }
}
