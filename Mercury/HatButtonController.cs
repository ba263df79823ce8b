/*
 * Drives one hat button in the monkey customizer store, showing a price, level lock, EQUIP or
 * REMOVE state, and on click buying, equipping or taking off the hat. The constructor takes the
 * hat's identity, its widgets and three background sprite names. It subscribes to hat data
 * downloads and to hat-equipped events on the shared event bus, so every hat button on the bus
 * re-evaluates when any hat is equipped. UpdateButton maps the equipped, lock and sold-out flags
 * to widget state, and OnPress and OnRelease swap the background while pressed. Dispose detaches
 * both subscriptions.
 */
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Uniject.Impl;

namespace Imagine.Mercury
{
    public class HatButtonController : ButtonController
    {
        private string _spriteName;
        private string _prefabName;
        private HatType _hatType;
        private string _activeStateSpriteName;
        private string _inactiveStateSpriteName;
        private string _pressedStateSpriteName;
        /// <summary>
        /// Background sprite restored on release; OnPress saves it and most UpdateButton branches
        /// reset it, so a release after a state change shows the new state.
        /// </summary>
        private string _previousStateSpriteName;
        private bool _equipped;

        private IUISprite _graphic;
        private IUISprite _background;
        private IUILabel _label;
        private IUIGrid _grid;

        private IHatData _hatData;

        public HatButtonController(
            IEventBus eventBus,
            IAnalytics analytics,
            IColors colors,
            IHatData hatData,
            HatType hatType,
            int price,
            int levelReq,
            string spriteName,
            string prefabName,
            IUISprite graphic,
            IUILabel label,
            IUISprite background,
            IUIGrid grid,
            string activeStateSpriteName,
            string inactiveStateSpriteName,
            string pressedStateSpriteName)
            : base(eventBus, analytics, colors, price, levelReq)
        {
            _hatType = hatType;
            _hatData = hatData;

            _spriteName = spriteName;
            _prefabName = prefabName;

            _graphic = graphic;
            _label = label;
            _background = background;
            _grid = grid;

            _activeStateSpriteName = activeStateSpriteName;
            _inactiveStateSpriteName = inactiveStateSpriteName;
            _pressedStateSpriteName = pressedStateSpriteName;

            _hatData.Downloaded += HatDataDownloaded;
            _eventBus.OnHatEquipped += HatEquipped;

            // Runs after the subscriptions; the label shows the price until the first UpdateButton
            // call.
            InitButton();
        }

        private void InitButton()
        {
            _graphic.spriteName = _spriteName;
            _label.text = _price.ToString();
        }

        public override void Dispose()
        {
            // Unsubscribes from both sources before base disposal, so neither handler runs on a
            // disposed controller.
            _hatData.Downloaded -= HatDataDownloaded;
            _eventBus.OnHatEquipped -= HatEquipped;

            base.Dispose();
        }

        private void HatDataDownloaded(object sender, SuccessArgs successArgs)
        {
            if (successArgs.Success)
            {
                // Sold-out state comes from the purchased-hats lookup for this hat's type; on
                // failure the hat is treated as not bought and _equipped keeps its last value.
                _soldOut = _hatData.PurchasedHats[_hatType];
                _equipped = _hatData.CurrentlyEquippedHatType == _hatType;
            }
            else
            {
                _soldOut = false;
            }

            UpdateButton();
        }

        public override void OnClick()
        {
            // purchase the hat
            if (Purchasable)
            {
                // The purchase step runs before the equip step in the same call and sets _soldOut
                // to true.
                _eventBus.OnHatPurchased.RaiseEvent(null, new HatPurchasedArgs(_prefabName, _price, _hatType));
                _analytics.Event(MuseumRewardsAnalyticsEventCategory.MonkeyCustomizer.ToString(), MuseumRewardsAnalyticsEventAction.HatPurchased.ToString(), _prefabName, 0, true);
                _soldOut = true;
            }

            // equip the hat
            if (SoldOut)
            {
                // remove the hat
                if (_equipped)
                {
                    // Taking the hat off broadcasts HatType.None with an empty prefab name, so
                    // every hat button, this one included, clears its equipped flag; the saved hat
                    // data is updated to match.
                    _eventBus.OnHatEquipped.RaiseEvent(null, new HatEquippedArgs(HatType.None, string.Empty));
                    _analytics.Event(MuseumRewardsAnalyticsEventCategory.MonkeyCustomizer.ToString(), MuseumRewardsAnalyticsEventAction.HatEquipped.ToString(), _prefabName, 0, true);
                    _hatData.UpdateHat(HatType.None, string.Empty);
                }
                // place the hat
                else
                {
                    // Each subscribed button sets _equipped only when the event type equals its
                    // own, so the previously equipped hat's button switches back while this one
                    // switches to REMOVE.
                    _eventBus.OnHatEquipped.RaiseEvent(null, new HatEquippedArgs(_hatType, _prefabName));
                    _hatData.UpdateHat(_hatType, _prefabName);
                }
            }
        }

        public override void OnPress()
        {
            // Pressed art is shown only for a button that can be bought or is already owned; a
            // locked button keeps its background.
            if (Purchasable || SoldOut)
            {
                _previousStateSpriteName = _background.spriteName;
                _background.spriteName = _pressedStateSpriteName;
            }
        }

        public override void OnRelease()
        {
            // When the press was ignored, the saved name normally equals the current background,
            // because UpdateButton sets both together, so nothing changes.
            if (_previousStateSpriteName != _background.spriteName)
                _background.spriteName = _previousStateSpriteName;
        }

        private void HatEquipped(object sender, HatEquippedArgs e)
        {
            _equipped = e.HatType == _hatType;
            UpdateButton();
        }

        protected override void UpdateButton()
        {
            // Equipped takes precedence over every other state and shows REMOVE. Across the eight
            // remaining branches any sold-out hat shows EQUIP; an unowned hat shows its level
            // requirement in silhouette when level-locked, and otherwise its price, in the
            // insufficient colour on the inactive background when booster-bits-locked and in the
            // sufficient colour on the active background when not.
            if (_equipped)
            {
                _graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
                _label.text = "REMOVE";
                _label.color = _colors.EquipHatTextColor.ToUnityColor();
                _background.spriteName = _activeStateSpriteName;
                _background.spriteName = _activeStateSpriteName;
            }
            else if (_levelLocked && _boosterBitsLocked && _soldOut)
            {
                _graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
                _label.text = "EQUIP";
                _label.color = _colors.EquipHatTextColor.ToUnityColor();
                _background.spriteName = _activeStateSpriteName;
                _previousStateSpriteName = _activeStateSpriteName;
            }
            else if (_levelLocked && _boosterBitsLocked && !_soldOut)
            {
                // Example: a level requirement of 5 not yet reached on an unbought hat gives a
                // silhouetted graphic labelled Level 5 on the inactive background.
                _graphic.color = _colors.SilhouetteSpriteTint.ToUnityColor();
                _label.text = "Level " + _levelReq;
                _label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
                _background.spriteName = _inactiveStateSpriteName;
                _previousStateSpriteName = _inactiveStateSpriteName;
            }
            else if (_levelLocked && !_boosterBitsLocked && _soldOut)
            {
                _graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
                _label.text = "EQUIP";
                _label.color = _colors.EquipHatTextColor.ToUnityColor();
                _background.spriteName = _activeStateSpriteName;
                _previousStateSpriteName = _activeStateSpriteName;
            }
            else if (_levelLocked && !_boosterBitsLocked && !_soldOut)
            {
                _graphic.color = _colors.SilhouetteSpriteTint.ToUnityColor();
                _label.text = "Level " + _levelReq;
                _label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
                _background.spriteName = _inactiveStateSpriteName;
                _previousStateSpriteName = _inactiveStateSpriteName;
            }
            else if (!_levelLocked && _boosterBitsLocked && _soldOut)
            {
                _graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
                _label.text = "EQUIP";
                _label.color = _colors.EquipHatTextColor.ToUnityColor();
                _background.spriteName = _activeStateSpriteName;
                _previousStateSpriteName = _activeStateSpriteName;
            }
            else if (!_levelLocked && _boosterBitsLocked && !_soldOut)
            {
                _graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
                _label.text = _price.ToString();
                _label.color = _colors.InsufficientBitsTextColor.ToUnityColor();
                _background.spriteName = _inactiveStateSpriteName;
                _previousStateSpriteName = _inactiveStateSpriteName;
            }
            else if (!_levelLocked && !_boosterBitsLocked && _soldOut)
            {
                _graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
                _label.text = "EQUIP";
                _label.color = _colors.EquipHatTextColor.ToUnityColor();
                _background.spriteName = _activeStateSpriteName;
                _previousStateSpriteName = _activeStateSpriteName;
            }
            else
            {
                _graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
                _label.text = _price.ToString();
                _label.color = _colors.SufficientBitsTextColor.ToUnityColor();
                _background.spriteName = _activeStateSpriteName;
                _previousStateSpriteName = _activeStateSpriteName;
            }

            // Set after every state change so the grid lays out its children again on its next
            // update.
            _grid.repositionNow = true;
        }
    }
}
