/*
 * A customizer tab button built on the generic state button. Each state sets a background sprite,
 * a tint and an alpha for one icon and for an optional second icon, using colors read from IColors
 * at construction. The pressed sprite name is also used for Highlight, so the base Update's
 * flashing alternates between the active and pressed images. It reacts to tab change requests only
 * for its own MonkeyCustomizerTab. A press is ignored while the background shows the active
 * sprite.
 */
using QuaviTix;
using Imagine.Interface.Sprites;
using Imagine.Mercury;
using UnityEngine;
using Uniject;
using Uniject.Impl;
using ILogger = Imagine.Interface.Framework.ILogger;
using Color = QuaviTix.Color;

namespace Imagine.Mercury
{
    public class TabStateButton : StateButtonController {
        private IUISprite _sprite;
        /// <summary>
        /// Optional second icon, null when not given; each state branch checks it before use.
        /// </summary>
        private IUISprite _sprite2;

        private IColors _colors;

        private MonkeyCustomizerTab _tab;

        private Color _spriteDefaultColor;
        private Color _spritePressedColor;
        private Color _sprite2DefaultColor;
        private Color _sprite2PressedColor;

        /// <summary>
        /// The pressed sprite name is passed twice, once as the pressed sprite and once as the
        /// highlight sprite.
        /// </summary>
        public TabStateButton(IEventBus eventBus, IUISprite backgroundSprite, IUISprite sprite, IColors colors, string activeStateSpriteName, string inactiveStateSpriteName, string pressedStateSpriteName, MonkeyCustomizerTab tab, ButtonState tabState, IUISprite sprite2 = null) : base(eventBus, backgroundSprite, activeStateSpriteName, inactiveStateSpriteName, pressedStateSpriteName, pressedStateSpriteName, tabState) {
            _sprite = sprite;
            _sprite2 = sprite2;
            _colors = colors;
            // These repeat the assignments the base constructor has already made with the same
            // values.
            _activeStateSpriteName = activeStateSpriteName;
            _inactiveStateSpriteName = inactiveStateSpriteName;
            _pressedStateSpriteName = pressedStateSpriteName;
            _highlightStateSpriteName = pressedStateSpriteName;
            _tab = tab;

            // The colors are copied into fields once here.
            _spriteDefaultColor = _colors.TabSpriteDefaultColor;
            _spritePressedColor = _colors.TabSpritePressedColor;
            _sprite2DefaultColor = _colors.TabSprite2DefaultColor;
            _sprite2PressedColor = _colors.TabSprite2PressedColor;

            _eventBus.OnCustomizerTabStateButtonChangeRequested += CustomizerTabStateButtonChangeRequested;

            // Applies the initial visuals and makes the initial state the previous state as well.
            ChangeState(_state);
        }

        /// <summary>
        /// Only detaches the tab change handler.
        /// </summary>
        public override void Dispose() {
            _eventBus.OnCustomizerTabStateButtonChangeRequested -= CustomizerTabStateButtonChangeRequested;
        }

        public override void OnPress() {
            // This tests the current sprite name, not _state. During the Highlight flash the
            // background shows the active sprite half the time, so a press in that phase is
            // ignored.
            if (_backgroundSprite.spriteName != _activeStateSpriteName) {
                ChangeState(ButtonState.Pressed);
            }
        }

        protected override void ChangeState(ButtonState state) {
            base.ChangeState(state);
            switch (state)
            {
                case ButtonState.Active:
                    _backgroundSprite.spriteName = _activeStateSpriteName;
                    _sprite.color = _spriteDefaultColor.ToUnityColor();
                    _sprite.alpha = 1f;
                    if (_sprite2 != null)
                    {
                        _sprite2.color = _sprite2DefaultColor.ToUnityColor();
                        _sprite2.alpha = 1f;
                    }
                    break;
                // Inactive keeps the default tint but drops both icons to half alpha.
                case ButtonState.Inactive:
                    _backgroundSprite.spriteName = _inactiveStateSpriteName;
                    _sprite.color = _spriteDefaultColor.ToUnityColor();
                    _sprite.alpha = .5f;
                    if (_sprite2 != null)
                    {
                        _sprite2.color = _sprite2DefaultColor.ToUnityColor();
                        _sprite2.alpha = .5f;
                    }
                    break;
                case ButtonState.Pressed:
                    _backgroundSprite.spriteName = _pressedStateSpriteName;
                    _sprite.color = _spritePressedColor.ToUnityColor();
                    _sprite.alpha = 1f;
                    if (_sprite2 != null)
                    {
                        _sprite2.color = _sprite2PressedColor.ToUnityColor();
                        _sprite2.alpha = 1f;
                    }
                    break;
                // Highlight uses the same visuals as Pressed, because both use the pressed sprite
                // name and pressed colors.
                case ButtonState.Highlight:
                    _backgroundSprite.spriteName = _highlightStateSpriteName;
                    _sprite.color = _spritePressedColor.ToUnityColor();
                    _sprite.alpha = 1f;
                    if (_sprite2 != null)
                    {
                        _sprite2.color = _sprite2PressedColor.ToUnityColor();
                        _sprite2.alpha = 1f;
                    }
                    break;
            }
        }

        private void CustomizerTabStateButtonChangeRequested(object sender, CustomizerTabStateButtonChangeRequestedArgs e) {
            // Every tab receives every request; only the matching tab changes state.
            if (e.Tab == _tab)
            {
                ChangeState(e.TabState);
            }
        }
    }
}
