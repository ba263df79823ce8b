/*
 * Runs one store button. It shows the item's sprite and price, redraws the tint, lock overlay and
 * label from the inherited level-lock, booster-bits-lock and sold-out flags, and turns a click on
 * a purchasable item into an analytics event plus a purchase event on the bus. In this class the
 * sold-out flag is set only by the bus's maxed and vacancy events, each filtered by this button's
 * placeable type. The constructor draws the first label, calls the manager's update request for
 * its type, then subscribes, and Dispose removes the same three handlers.
 */
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Uniject.Impl;
using Imagine.Mercury.JungleHabitat;

namespace Imagine.Mercury
{
    public class StoreButtonController : ButtonController
    {
        string _spriteName;
        /// <summary>
        /// Identifier of the item, sent both as the analytics label and inside the purchase event
        /// args.
        /// </summary>
        string _prefabName;
        PlaceableType _placeableType;

        IUISprite _graphic;
        IUILabel _label;
        IUISprite _lockOverlay;
        IUIGrid _grid;

        IPlaceableItemsManager _placeableItemsManager;

        public StoreButtonController(IEventBus eventBus, IAnalytics analytics, IPlaceableItemsManager placeableItemsManager,
            IColors colors, int price, int levelReq, 
            string spriteName, string prefabName, PlaceableType placeableType, 
            IUISprite graphic, IUILabel label, IUISprite lockOverlay, IUIGrid grid)
            : base(eventBus, analytics, colors, price, levelReq)
        {
            _placeableItemsManager = placeableItemsManager;

            _spriteName = spriteName;
            _prefabName = prefabName;
            _placeableType = placeableType;
            _graphic = graphic;
            _label = label;
            _lockOverlay = lockOverlay;
            _grid = grid;

            // set initial UI
            InitButton();

            // if any store buttons are in 'sold out' state at this point, correct it
            _placeableItemsManager.PlaceableTypeUpdateRequested(_placeableType);

            // subscribe to events
            _eventBus.OnPlaceableTypeMaxed += PlaceableTypeMaxed;
            _eventBus.OnPlaceableTypeVacancy += PlaceableTypeVacancy;
            _eventBus.OnItemPlaced += ItemPlaced;
        }

        void InitButton()
        {
            _graphic.spriteName = _spriteName;
            // The price text is only the starting label; UpdateButton replaces it with SOLD OUT or
            // the level requirement when those states apply.
            _label.text = _price.ToString();
        }

        public override void Dispose()
        {
            // Removes exactly the handlers the constructor added; removing a handler that is not
            // subscribed does nothing, so a second Dispose is harmless.
            _eventBus.OnPlaceableTypeMaxed -= PlaceableTypeMaxed;
            _eventBus.OnPlaceableTypeVacancy -= PlaceableTypeVacancy;
            _eventBus.OnItemPlaced -= ItemPlaced;
        }

        public override void OnClick()
        {
            // Purchasable comes from the base class; when it is false the click sends neither
            // analytics nor the purchase event. The event carries prefab name, price and type with
            // a null sender, and the button does not mark itself sold out here; that happens only
            // when a maxed event for its type arrives.
            if (Purchasable)
            {
                // Analytics
                _analytics.Event(MuseumRewardsAnalyticsEventCategory.JungleHabitatStore.ToString(),
                    MuseumRewardsAnalyticsEventAction.ItemPurchased.ToString(),
                    _prefabName);

                // raise purchase event
                _eventBus.OnPlaceableItemPurchased.RaiseEvent(null, new PlaceableItemPurchasedArgs(_prefabName, _price, _placeableType));
            }
        }

        void PlaceableTypeMaxed(object sender, PlaceableTypeVacancyArgs e)
        {
            if (_placeableType == e.PlaceableType)
            {
                _soldOut = true;
                UpdateButton();
            }
        }

        void PlaceableTypeVacancy(object sender, PlaceableTypeVacancyArgs e)
        {
            if (_placeableType == e.PlaceableType)
            {
                _soldOut = false;
                UpdateButton();
            }
        }

        /// <summary>
        /// Picks one of eight display states from the three flags. Sold out always gives SOLD OUT
        /// in the maxed tint, the lock overlay follows only the level lock, and while level locked
        /// the bits flag changes nothing. Example: level unlocked, bits locked, not sold out gives
        /// default tint, no overlay and the price in the insufficient-bits color.
        /// </summary>
        protected override void UpdateButton()
        {
            // don't update if UI controls don't exist
            if (_lockOverlay == null || _graphic == null || _label == null
                || _lockOverlay.gameObject == null || _graphic.gameObject == null || _label.gameObject == null)
            {
                // Skips the redraw, and also the grid reposition at the end, when any wrapper or
                // its GameObject is gone.
                return;
            }

            if (_levelLocked && _boosterBitsLocked && _soldOut)
            {
                // soldout level locked bits locked
                _graphic.color = _colors.MaxedOutSpriteTint.ToUnityColor();
                _lockOverlay.enabled = true;
                _label.text = "SOLD OUT";
                _label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
            }
            else if (_levelLocked && _boosterBitsLocked && !_soldOut)
            {
                // not soldout level locked bits locked
                _graphic.color = _colors.SilhouetteSpriteTint.ToUnityColor();
                _lockOverlay.enabled = true;
                // Shows the requirement instead of the price, for example Level 5 when _levelReq
                // is 5.
                _label.text = "Level " + _levelReq;
                _label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
            }
            else if (_levelLocked && !_boosterBitsLocked && _soldOut)
            {
                // soldout level locked bits not locked
                _graphic.color = _colors.MaxedOutSpriteTint.ToUnityColor();
                _lockOverlay.enabled = true;
                _label.text = "SOLD OUT";
                _label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
            }
            else if (_levelLocked && !_boosterBitsLocked && !_soldOut)
            {
                // not soldout level locked bits not locked
                _graphic.color = _colors.SilhouetteSpriteTint.ToUnityColor();
                _lockOverlay.enabled = true;
                _label.text = "Level " + _levelReq;
                _label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
            }
            else if (!_levelLocked && _boosterBitsLocked && _soldOut)
            {
                // soldout level not locked bits locked
                _graphic.color = _colors.MaxedOutSpriteTint.ToUnityColor();
                _lockOverlay.enabled = false;
                _label.text = "SOLD OUT";
                _label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
            }
            else if (!_levelLocked && _boosterBitsLocked && !_soldOut)
            {
                // not soldout level not locked bits locked
                _graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
                _lockOverlay.enabled = false;
                _label.text = _price.ToString();
                // Only this case shows the price in the insufficient-bits color, and only the
                // final else uses the sufficient-bits color.
                _label.color = _colors.InsufficientBitsTextColor.ToUnityColor();
            }
            else if (!_levelLocked && !_boosterBitsLocked && _soldOut)
            {
                // soldout level not locked bits not locked
                _graphic.color = _colors.MaxedOutSpriteTint.ToUnityColor();
                _lockOverlay.enabled = false;
                _label.text = "SOLD OUT";
                _label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
            }
            else
            {
                // not soldout level not locked bits not locked
                _graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
                _lockOverlay.enabled = false;
                _label.text = _price.ToString();
                _label.color = _colors.SufficientBitsTextColor.ToUnityColor();
            }

            _grid.repositionNow = true;
        }

        /// <summary>
        /// Placing an item repositions the grid without a redraw; sold-out changes come separately
        /// through the maxed and vacancy handlers.
        /// </summary>
        void ItemPlaced(object sender, PlaceableItemArgs e)
        {
            // update grid to reposition toggled items
            _grid.repositionNow = true;
        }
    }
}
