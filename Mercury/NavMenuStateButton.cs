/*
 * A nav-menu button built on the generic state button. Each ButtonState maps to a background
 * sprite name, an alpha for both sprites, and whether the collider takes input. It listens on the
 * event bus for change and revert requests, and acts only on those addressed to its own
 * NavMenuButtons value. A revert goes back to the previous state recorded by the base ChangeState.
 * The constructor applies the initial state right away.
 */
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Mercury;
using UnityEngine;
using Uniject;
using Uniject.Impl;
using Zenject;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury
{
    public class NavMenuStateButton : StateButtonController { 
        private IUISprite _sprite; 
        private BoxCollider _boxCollider; 
        private NavMenuButtons _button;

        public NavMenuStateButton(IEventBus eventBus, IUISprite backgroundSprite, IUISprite sprite, BoxCollider boxCollider, string activeStateSpriteName, string inactiveStateSpriteName, string pressedStateSpriteName, string highlightStateSpriteName, NavMenuButtons button, ButtonState buttonState): base(eventBus, backgroundSprite, activeStateSpriteName, inactiveStateSpriteName, pressedStateSpriteName, highlightStateSpriteName, buttonState) {          
            _sprite = sprite;
            _boxCollider = boxCollider;
            _button = button;

            _eventBus.OnNavMenuStateButtonChangeRequested += StateButtonChangeRequested;
            _eventBus.OnNavMenuStateButtonRevertRequested += StateButtonRevertRequested;

            // This also sets _previousState to the initial state, so a revert before any change
            // keeps the button as it is.
            ChangeState(_state);
        }

        /// <summary>
        /// Only detaches the two bus handlers.
        /// </summary>
        public override void Dispose() {
            _eventBus.OnNavMenuStateButtonChangeRequested -= StateButtonChangeRequested;
            _eventBus.OnNavMenuStateButtonRevertRequested -= StateButtonRevertRequested;
        }

        protected override void ChangeState(ButtonState state) {
            // The base call comes first so that _previousState holds the state being left before
            // the visuals switch.
            base.ChangeState(state);
            switch (state)
            {
                case ButtonState.Active:
                    _backgroundSprite.spriteName = _activeStateSpriteName;
                    _backgroundSprite.alpha = 1f;
                    _sprite.alpha = 1f;
                    _boxCollider.enabled = true;
                    break;
                // In the inactive state the collider is off, so the button gets no presses until
                // another state turns it back on.
                case ButtonState.Inactive:
                    _backgroundSprite.spriteName = _inactiveStateSpriteName;
                    _backgroundSprite.alpha = .5f;
                    _sprite.alpha = .5f;
                    _boxCollider.enabled = false;
                    break;
                // When pressed, the background stays fully opaque while the icon is dimmed to half
                // alpha.
                case ButtonState.Pressed:
                    _backgroundSprite.spriteName = _pressedStateSpriteName;
                    _backgroundSprite.alpha = 1f;
                    _sprite.alpha = .5f;
                    _boxCollider.enabled = true;
                    break;
                case ButtonState.Highlight:
                    _backgroundSprite.spriteName = _highlightStateSpriteName;
                    _backgroundSprite.alpha = 1f;
                    _sprite.alpha = 1f;
                    _boxCollider.enabled = true;
                    break;
            }
        }

        private void StateButtonChangeRequested(object sender, NavMenuStateButtonChangeRequestedArgs e)
        {
            // Every instance receives every request, so this comparison is what routes a request
            // to one button.
            if (e.Button == _button)
            {
                ChangeState(e.ButtonState);
            }
        }

        private void StateButtonRevertRequested(object sender, NavMenuStateButtonRevertRequestedArgs e)
        {
            if (e.Button == _button)
            {
                // Only one step of history is kept: because ChangeState stores the current state
                // as previous, two reverts in a row from Active to Pressed toggle back to Active,
                // then to Pressed again.
                ChangeState(_previousState);
            }
        }
    }
}
