/*
 * Handles one habitat store item through pick-up, drag, drop onto a matching placement indicator,
 * and sale. Once settled, the item shows the indicator's static object. While being placed, it
 * swaps in a freshly spawned dynamic prefab that follows the mouse. A click calls StartPlacing;
 * dragging moves the prefab, and trigger callbacks gather free indicators of the item's type. A
 * release, a mouse-up or an indicator click calls FinishPlacing to choose a target. Update then
 * eases the prefab there, and ReleasePlacing restores the static form and raises the placed event.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Mercury.Extensions;
using Imagine.Mercury.Utility;
using UnityEngine;

namespace Imagine.Mercury.JungleHabitat
{
    public class HabitatPlaceableItem : IDisposable, IMonoBehaviourHookReceiver, IPauseable, ISellable
    {
        /// <summary>
        /// Each frame the prefab covers half the remaining gap. A 2 unit distance goes to 1, then
        /// 0.5, and so on, and falls under TOLERANCE after six frames.
        /// </summary>
        private const float POSITION_LERP_RATE = 0.5f;
        private const float ROTATION_LERP_RATE = 0.5f;
        private const float SCALE_LERP_RATE = 0.5f;
        /// <summary>
        /// Compared with the position and scale differences in units, and with the rotation angle
        /// in degrees.
        /// </summary>
        private const float TOLERANCE = 0.05f;

        readonly IEventBus _eventBus;
        readonly IAnalytics _analytics;
        readonly IPlaceableItemsManager _placeableItemsManager;
        readonly PlaceableType _placeableType;
        readonly IStoreInfo _storeInfo;
        readonly ILogger _logger;
        /// <summary>
        /// Taken from the current indicator; DestroyStatic only deactivates this object and strips
        /// its hooks.
        /// </summary>
        GameObject _staticGameObject;
        /// <summary>
        /// Spawned on each pick-up and destroyed when the item settles or is destroyed.
        /// </summary>
        GameObject _dynamicGameObject;

        bool _paused;
        bool _destroyed;
        /// <summary>
        /// Holds the free matching indicators the prefab has entered during this placement;
        /// FinishPlacing takes the last one.
        /// </summary>
        List<IJungleHabitatPlacementIndicator> _newPlacementIndicators;
        /// <summary>
        /// The indicator the item is settled on, or null if the item has never been placed.
        /// </summary>
        IJungleHabitatPlacementIndicator _placementIndicator;
        IPlacement _lerpToPlacement;
        /// <summary>
        /// Fallback target when the item is dropped away from every indicator and has none yet.
        /// Arriving here does not end placing.
        /// </summary>
        IPlacement _spawnPlacement;
        /// <summary>
        /// Records the mouse position at the last click, so OnMouseDrag can ignore drags that have
        /// not moved.
        /// </summary>
        Vector3 _mouseDownPosition;
        bool _thisBeingPlaced;
        /// <summary>
        /// Set just before this item raises OnItemBeingPlaced, so that its own handler skips the
        /// settle-or-sell branch. The handler clears it again.
        /// </summary>
        bool _thisSentPlacingEvent;
        bool _lerpPlacing;
        /// <summary>
        /// Swallows the release that ends the pick-up click, so a plain click does not drop the
        /// item again. Any real drag clears it.
        /// </summary>
        bool _initialPlacementPress;
        bool _dragging;
        /// <summary>
        /// True when an existing item is picked up rather than bought; only then is ItemMoved
        /// logged on release.
        /// </summary>
        bool _movingItem;
        /// <summary>
        /// Cleared for huts while a monkey swing is in progress, which blocks pick-up.
        /// </summary>
        bool _placeable = true;

        private Vector3 _startPosition;
        private Quaternion _startRotation;
        private Vector3 _startScale;
        private IMonoBehaviourHookFactory _hookFactory;
        private IStorePrefabFactory _prefabFactory;
        private IPlaceableItemFactory _factory;

        public HabitatPlaceableItem(
            IEventBus eventBus,
            IAnalytics analytics,
            IPlaceableItemsManager placeableItemsManager,
            IStoreInfo storeInfo,
            ILogger logger,
            IMonoBehaviourHookFactory hookFactory,
            IStorePrefabFactory prefabFactory,
            IPlaceableItemFactory placeableItemFactory,
            PlaceableType placeableType,
            Vector3 startPosition,
            Quaternion startRotation,
            Vector3 startScale)
        {
            _factory = placeableItemFactory;
            _eventBus = eventBus;
            _analytics = analytics;
            _placeableItemsManager = placeableItemsManager;
            _storeInfo = storeInfo;
            _logger = logger;
            _prefabFactory = prefabFactory;
            _hookFactory = hookFactory;
            _placeableType = placeableType;
            _startScale = startScale;
            _startRotation = startRotation;
            _startPosition = startPosition;
            // The spawn fallback sits on the ground directly below the start position.
            _spawnPlacement = new Placement(Utilities.GetGroundPositionBeneath(startPosition));
            _newPlacementIndicators = new List<IJungleHabitatPlacementIndicator>();

            _eventBus.OnPlacementIndicatorClicked += PlacementIndicatorClicked;
            _eventBus.OnItemBeingPlaced += ItemBeingPlaced;
            _eventBus.OnItemSellRequested += SellItem;
            _eventBus.OnMonkeySwingStarted += MonkeySwingStarted;
            _eventBus.OnMonkeySwingEnded += MonkeySwingEnded;
        }

        public GameObject GameObject { get { return _staticGameObject; } }
        public PlaceableType PlaceableType { get { return _placeableType; } }
        /// <summary>
        /// True whenever the item is not mid-placement, including before it was ever placed.
        /// </summary>
        public bool Placed { get { return !_thisBeingPlaced; } }

        /// <summary>
        /// The store price of this item's type, looked up by type name like the sellback value.
        /// </summary>
        public int Price { get { return _storeInfo.NameToPrice(_placeableType.ToString()); } }

        /// <summary>
        /// Sells the item the same way a sell request does; only an item being placed is sold.
        /// </summary>
        public void Sold()
        {
            SellItem(null, new EventArgs());
        }


        public void Dispose()
        {
            // Does nothing until DestroyItem has set _destroyed, so disposing a live item keeps
            // its event subscriptions.
            if (_destroyed)
            {
                DisposeForRealzz();
            }
        }

        public virtual void DisposeForRealzz()
        {
            _eventBus.OnPlacementIndicatorClicked -= PlacementIndicatorClicked;
            _eventBus.OnItemBeingPlaced -= ItemBeingPlaced;
            _eventBus.OnItemSellRequested -= SellItem;
            _eventBus.OnMonkeySwingStarted -= MonkeySwingStarted;
            _eventBus.OnMonkeySwingEnded -= MonkeySwingEnded;
        }

        public void DestroyItem()
        {
            _destroyed = true;

            // Candidate indicators are only held during placement, so they are only freed in that
            // case.
            if (_thisBeingPlaced)
            {
                foreach (var placementIndicator in _newPlacementIndicators)
                {
                    placementIndicator.UnOccupied();
                }
            }

            if (_placementIndicator != null)
            {
                _placementIndicator.UnOccupied();
            }

            DestroyStatic();
            DestroyDynamic();
            _placeableItemsManager.ItemDestroyed(this);
            // With _destroyed now true, this reaches DisposeForRealzz and drops all event
            // subscriptions.
            Dispose();
        }

        public void Update()
        {
            DoLerpPlacing();


            // Left-button release is polled here as well as in OnRelease, so a drag finishes even
            // without the OnRelease hook.
            if (_dragging && Input.GetMouseButtonUp(0))
            {
                _dragging = false;
                FinishPlacing();
            }
        }

        void DoLerpPlacing()
        {
            if (_lerpPlacing)
            {
                var transform = _dynamicGameObject.transform;
                transform.position = Vector3.Lerp(transform.position, _lerpToPlacement.Position, POSITION_LERP_RATE);
                transform.rotation = Quaternion.Lerp(transform.rotation, _lerpToPlacement.Rotation, ROTATION_LERP_RATE);
                transform.localScale = Vector3.Lerp(transform.localScale, _lerpToPlacement.Scale, SCALE_LERP_RATE);

                var diffPosition = (transform.position - _lerpToPlacement.Position).magnitude;
                var diffRotation = Quaternion.Angle(transform.rotation, _lerpToPlacement.Rotation);
                var diffScale = (transform.localScale - _lerpToPlacement.Scale).magnitude;

                // All three differences must be within tolerance before the prefab snaps to the
                // exact target.
                if (diffPosition < TOLERANCE && diffRotation < TOLERANCE && diffScale < TOLERANCE)
                {
                    _lerpPlacing = false;
                    transform.position = _lerpToPlacement.Position;
                    transform.rotation = _lerpToPlacement.Rotation;
                    transform.localScale = _lerpToPlacement.Scale;

                    // Candidates are freed before the chosen indicator is marked occupied. The
                    // chosen one is usually the last candidate, so this order leaves it occupied.
                    foreach (var placementIndicator in _newPlacementIndicators)
                    {
                        placementIndicator.UnOccupied();
                    }

                    if (_placementIndicator != null)
                    {
                        _placementIndicator.Occupied();
                    }

                    // This is a reference comparison. Gliding back to the spawn placement leaves
                    // the item in placing state with its prefab, waiting for another drop.
                    if (_lerpToPlacement != _spawnPlacement)
                    {
                        ReleasePlacing();
                    }
                }
            }
        }

        public void OnMouseDrag()
        {
            // A drag with no mouse movement since the click, or with no prefab, is ignored.
            if (Input.mousePosition == _mouseDownPosition || _dynamicGameObject == null) { return; }

            _initialPlacementPress = false;
            if (_thisBeingPlaced && !_paused)
            {
                if (_placementIndicator != null)
                {
                    _placementIndicator.EnableCollider();
                }

                _dragging = true;
                var point = Utilities.WorldMousePoint;
                // A zero world point is treated as no hit, so the prefab stays where it was.
                if (point != Vector3.zero)
                    _dynamicGameObject.transform.position = Utilities.WorldMousePoint;
            }
        }
        public void OnRelease()
        {
            // The first release after the pick-up click is consumed; later releases while placing
            // finish the drop.
            if (_initialPlacementPress)
            {
                _initialPlacementPress = false;
            }
            else
            {
                if (_thisBeingPlaced)
                {
                    FinishPlacing();
                }
            }
            _dragging = false;
        }


        public void OnTriggerEnter(Collider other)
        {
            if (!_thisBeingPlaced) return;

            var placementIndicator = IndicatorFromCollider(other);
            if (placementIndicator == null) { return; }

            // Only free indicators of this item's type count. The current indicator is marked
            // occupied again but never added as a candidate, so hovering back over it alone sends
            // the item back to it.
            if (placementIndicator.PlaceableType == PlaceableType && placementIndicator.IsOccupied == false)
            {
                if (placementIndicator != _placementIndicator)
                {
                    _newPlacementIndicators.Add(placementIndicator);
                }
                placementIndicator.Occupied();

                // More than one candidate only logs a warning; FinishPlacing still picks the
                // newest.
                if (_newPlacementIndicators.Count > 1)
                {
                    _logger.Warning("PlaceableItem is colliding with multiple PlacementIndicators.");
                }
            }
        }


        public void OnTriggerExit(Collider other)
        {
            if (!_thisBeingPlaced) { return; }

            var placementIndicator = IndicatorFromCollider(other);
            if (placementIndicator == null) { return; }

            var wasRemoved = _newPlacementIndicators.Remove(placementIndicator);

            // The current indicator is freed on exit too, so it reads free again as soon as the
            // prefab leaves it.
            if (wasRemoved || placementIndicator == _placementIndicator)
            {
                placementIndicator.UnOccupied();
            }
            
        }

        public void OnClick()
        {
            _mouseDownPosition = Input.mousePosition;
            // Starts a move rather than a purchase, so settling later logs an ItemMoved event.
            if (!_thisBeingPlaced && !_paused && _placeable)
            {
                _initialPlacementPress = true;
                StartPlacing(false);
            }
        }

        public void OnPress() { }

        public void OnTriggerStay(Collider other) {}
        public void OnCollisionEnter(Collision collision) { }
        public void OnCollisionExit(Collision collision) { }
        public void OnCollisionStay(Collision collision) { }

        public void OnDrawGizmosSelected() { }

        JungleHabitatPlacementIndicator IndicatorFromCollider(Collider collider)
        {
            return collider.gameObject.GetHookReceiver<JungleHabitatPlacementIndicator>();
        }

        public void StartPlacing(bool purchase)
        {
            _movingItem = !purchase;
            _lerpPlacing = false;
            // A fresh list discards candidates left over from an earlier placement.
            _newPlacementIndicators = new List<IJungleHabitatPlacementIndicator>();
            SwitchToDynamic();
            _thisBeingPlaced = true;
            _thisSentPlacingEvent = true;

            _eventBus.OnItemBeingPlaced.RaiseEvent(null, new PlaceableItemArgs(this));
        }

        void FinishPlacing()
        {
            // With no candidates, the item returns to its current indicator, or to the spawn
            // placement if it has none.
            if (_newPlacementIndicators.Count == 0)
            {
                if (_placementIndicator == null)
                {
                    _lerpToPlacement = _spawnPlacement;
                }
                else
                {
                    _lerpToPlacement = _placementIndicator.Placement;
                }
            }
            else
            {
                if (_placementIndicator != null)
                {
                    _placementIndicator.UnOccupied();
                }

                // The newest candidate wins: after entering A and then B, the item goes to B. The
                // old indicator is freed first.
                _placementIndicator = _newPlacementIndicators[_newPlacementIndicators.Count - 1];
                _lerpToPlacement = _placementIndicator.Placement;
            }
            // Only starts the glide; DoLerpPlacing in Update completes the placement.
            _lerpPlacing = true;
        }

        void ReleasePlacing()
        {
            _thisBeingPlaced = false;
            if (_movingItem)
            {
                _analytics.Event(
                    MuseumRewardsAnalyticsEventCategory.JungleHabitatStore.ToString(),
                    MuseumRewardsAnalyticsEventAction.ItemMoved.ToString(),
                    _placeableType.ToString(),
                    0,
                    true);
            }
            // Skipped during a sale, because DestroyItem has already run and no static object
            // should reappear.
            if (!_destroyed)
            {
                SwitchToStatic();
            }
            // Raised even for a sold item, after placing state has been cleared.
            _eventBus.OnItemPlaced.RaiseEvent(null, new PlaceableItemArgs(this));
        }

        void PlacementIndicatorClicked(object sender, PlacementIndicatorClickedArgs e)
        {
            // Clicking a matching indicator while placing replaces all candidates with that one
            // and drops the item there.
            if (e.PlacementIndicator.PlaceableType == PlaceableType && _thisBeingPlaced)
            {
                foreach (var placementIndicator in _newPlacementIndicators)
                {
                    placementIndicator.UnOccupied();
                }
                _newPlacementIndicators.RemoveRange(0, _newPlacementIndicators.Count);
                _newPlacementIndicators.Add(e.PlacementIndicator);
                FinishPlacing();
            }
        }

        void ItemBeingPlaced(object sender, PlaceableItemArgs e)
        {
            // Reached when another item starts placing while this one is still mid-placement.
            if (_thisBeingPlaced && !_thisSentPlacingEvent)
            {
                if (_placementIndicator == null)
                {
                    // The item was never placed, so it has nowhere to return to and is sold
                    // instead.
                    SellItem(null, new EventArgs());
                }
                else
                {
                    // The item was placed before, so its candidates are freed, the old indicator
                    // is occupied again and placing is released at once, skipping the glide.
                    foreach (var placementIndicator in _newPlacementIndicators)
                    {
                        placementIndicator.UnOccupied();
                    }
                    _placementIndicator.Occupied();
                    ReleasePlacing();
                }
            }

            _thisSentPlacingEvent = false;
        }

        void SellItem(object sender, EventArgs e)
        {
            // Every item receives sell requests, but only the one being placed acts on them.
            if (_thisBeingPlaced)
            {
                // DestroyItem runs first so that ReleasePlacing sees _destroyed and does not
                // restore the static object. The refund is the store sellback value for the type
                // name.
                DestroyItem();
                ReleasePlacing();
                _eventBus.OnPlaceableItemSold.RaiseEvent(null, new PlaceableItemSoldArgs(this, _storeInfo.NameToSellbackValue(_placeableType.ToString())));
                _analytics.Event(
                    MuseumRewardsAnalyticsEventCategory.JungleHabitatStore.ToString(),
                    MuseumRewardsAnalyticsEventAction.ItemSold.ToString(),
                    _placeableType.ToString(),
                    0,
                    true);

                if (_placementIndicator != null)
                {
                    _placementIndicator.Hide();
                }
            }
        }

        private void MonkeySwingStarted(object sender, EventArgs e)
        {
            // Huts cannot be picked up while a monkey is swinging; MonkeySwingEnded lifts this.
            if(_placeableType == PlaceableType.Hut)
            {
                _placeable = false;
            }
        }

        private void MonkeySwingEnded(object sender, EventArgs e)
        {
            if (_placeableType == PlaceableType.Hut)
            {
                _placeable = true;
            }
        }

        public void Pause()
        {
            // While paused, clicks do not start placing and drags do not move the prefab, but
            // gliding and releases still run.
            _paused = true;
        }

        public void Unpause()
        {
            _paused = false;
        }

        public void SetPlacementIndicator(IPlacementIndicator placementIndicator)
        {
            // The cast throws InvalidCastException for any other IPlacementIndicator
            // implementation.
            _placementIndicator = (JungleHabitatPlacementIndicator)placementIndicator;
            _placementIndicator.Occupied();
            SwitchToStatic();
        }

        protected virtual void SwitchToStatic()
        {
            // The prefab is destroyed before the static object is shown. With no indicator,
            // GameObject keeps its previous value; with an indicator whose static object is null,
            // it becomes null.
            DestroyDynamic();
            if (_placementIndicator == null)
            {
                return;
            }
            _staticGameObject = _placementIndicator.StaticObject;
            if(_staticGameObject == null)
            {
                return;
            }
            _staticGameObject.SetActive(true);
            _factory.SetupPlaceableItem(this);
            // Attaches a hook for this item to the static object; DestroyStatic removes the
            // MonoBehaviourHook components again.
            _hookFactory.Create(this, _staticGameObject);
            
        }

        protected virtual void SwitchToDynamic()
        {

            // A new prefab instance is spawned from the type name on every pick-up.
            _dynamicGameObject = _prefabFactory.CreateItemGameObject(_placeableType.ToString());
            _dynamicGameObject.isStatic = false;
            _hookFactory.Create(this, _dynamicGameObject);
            DestroyStatic();

            // The prefab starts at the constructor's start transform if the item was never placed.
            // Otherwise it copies the settled object's transform, so it appears where that object
            // was.
            if (_placementIndicator == null)
            {
                _dynamicGameObject.transform.position = _startPosition;
                _dynamicGameObject.transform.rotation = _startRotation;
                _dynamicGameObject.transform.localScale = _startScale;
            }
            else
            {
                var transform = _placementIndicator.StaticObject.transform;
                _dynamicGameObject.transform.position = transform.position;
                _dynamicGameObject.transform.rotation = transform.rotation;
                _dynamicGameObject.transform.localScale = transform.localScale;
            }
            
            var _shaderPulse = new ShaderPulse(_dynamicGameObject.GetComponentsInChildren<Renderer>());
            _hookFactory.Create(_shaderPulse, _dynamicGameObject);
            _shaderPulse.Play();

            var rigidbody = _dynamicGameObject.GetComponent<Rigidbody>();
            // With the body kinematic and gravity off, physics forces do not move it. It moves
            // only through the transform writes in OnMouseDrag and DoLerpPlacing.
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
        }

        private void DestroyDynamic()
        {

            if (_dynamicGameObject != null)
            {
                UnityEngine.Object.Destroy(_dynamicGameObject);
                _dynamicGameObject = null;
            }
        }

        private void DestroyStatic()
        {
            if (_staticGameObject != null)
            {
                // Only hook components are removed and the object deactivated. The reference is
                // kept until SwitchToStatic reassigns it from the indicator.
                var hooks = _staticGameObject.GetComponents<MonoBehaviourHook>();
                foreach (var hook in hooks)
                {
                    UnityEngine.Object.Destroy(hook);
                }
                _staticGameObject.SetActive(false);
                
            }
        }
    }
}
