/*
 * Base for slot markers that become visible and clickable while an item of the matching
 * PlaceableType is being placed. It counts begin and end placement events for its type from the
 * event bus. Renderers show only while that count is positive and the slot is unoccupied. When the
 * count falls back to zero the collider is switched off again unless PreserveCollider(true) was
 * called. Subclasses supply Update and OnClick, and Dispose must be called to unsubscribe from the
 * bus.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury.JungleHabitat
{
    public abstract class PlacementIndicator : System.IDisposable, IMonoBehaviourHookReceiver, IPlacementIndicator
    {
        protected IEventBus _eventBus;

        IPlacement _placement;

        PlaceableType _placeableType;
        protected bool _occupied;
        protected Transform _transform;
        Collider _collider;
        IEnumerable<Renderer> _renderers;
        /// <summary>
        /// Counts matching placements that have begun but not finished; Show requires it to be
        /// above zero.
        /// </summary>
        int _numOfMyTypeBeingPlaced;

        bool _preserveCollider;


        public abstract void Update();

        public abstract void OnClick();

        public PlacementIndicator(Collider collider, Transform transfrom, IEnumerable<Renderer> renderers, IPlacement placement, PlaceableType placeableType, IEventBus eventBus)
        {
            _eventBus = eventBus;

            _transform = transfrom;
            _renderers = renderers;
            _collider = collider;
            _placement = placement;
            _placeableType = placeableType;

            // Puts the marker 0.01 units above the ground point of its placement, so a ground
            // height of 2 gives y 2.01.
            _transform.transform.position = placement.GroundPosition + 0.01f * Vector3.up;
            _eventBus.OnItemBeingPlaced += ItemBeingPlaced;
            _eventBus.OnItemPlaced += ItemPlaced;
            // Starts hidden with the collider off, so nothing can be clicked until a matching item
            // starts being placed.
            _collider.enabled = false;

            Hide();
        }

        public IPlacement Placement { get { return _placement; } }

        public bool IsOccupied { get { return _occupied; } }

        public PlaceableType PlaceableType { get { return _placeableType; } }

        #region Disposable

        public void Dispose()
        {
            _eventBus.OnItemBeingPlaced -= ItemBeingPlaced;
            _eventBus.OnItemPlaced -= ItemPlaced;
        }
        #endregion //Disposable

        public void Hide()
        {
            foreach(var r in _renderers)
            {
                r.enabled = false;
            }
        }

        void Show()
        {
            if(!_occupied && _numOfMyTypeBeingPlaced > 0)
            {
                foreach(var r in _renderers)
                {
                    r.enabled = true;
                }
            }
        }

        /// <summary>
        /// Hides the renderers but leaves the collider state untouched.
        /// </summary>
        public virtual void Occupied()
        {
            _occupied = true;
            Hide();
        }

        /// <summary>
        /// Becomes visible again only if a matching placement is still in progress.
        /// </summary>
        public virtual void UnOccupied()
        {
            _occupied = false;
            Show();
        }

        /// <summary>
        /// Only consulted by ItemPlaced when the count reaches zero, to decide whether the collider
        /// stays on.
        /// </summary>
        public void PreserveCollider(bool preserveCollider)
        {
            _preserveCollider = preserveCollider;
        }

        public void EnableCollider()
        {
            _collider.enabled = true;
        }

        void ItemBeingPlaced(object sender, PlaceableItemArgs e)
        {
            if (e.Item.PlaceableType == _placeableType)
            {
                _numOfMyTypeBeingPlaced++;

                // An occupied slot still counts the placement but keeps its collider and renderers
                // as they are.
                if(!_occupied)
                {
                    _collider.enabled = true;
                    Show();
                }
            }
        }

        void ItemPlaced(object sender, PlaceableItemArgs e)
        {
            if (e.Item.PlaceableType == _placeableType)
            {
                _numOfMyTypeBeingPlaced--;

                // With two matching items in progress (count 2), the first finishing leaves the
                // count at 1 and the marker shown. The second drops it to 0 and hides it.
                if(_numOfMyTypeBeingPlaced == 0)
                {
                    Hide();

                    if(!_preserveCollider)
                    {
                        _collider.enabled = false;
                    }
                }
            }
        }

        public void OnPress() { }
        public void OnRelease() { }
        public void OnMouseDrag() { }
        public void OnTriggerEnter(Collider other) { }
        public void OnTriggerExit(Collider other) { }
        public void OnTriggerStay(Collider other) { }
        public void OnCollisionEnter(Collision collision) { }
        public void OnCollisionExit(Collision collision) { }
        public void OnCollisionStay(Collision collision) { }
        public void OnDrawGizmosSelected() { }
    }
}
