/*
 * Drives a navigation-menu button's look and input. Enabling and disabling change the UIButton
 * state, the sprite's alpha and the collider. Optional blinking alternates the Pressed and Normal
 * states every half second. Start caches the components and subscribes to the pause button and the
 * pause screen, so pausing disables the button and pressing continue enables it again. A permanent
 * disable blocks every later enable, including the one from the pause screen. The injected pause
 * screen and pause button must be set before Start runs.
 */
using System;
using QuaviTix.Extensions;
using Imagine.Interface.Manager;
using Imagine.Mercury;
using UnityEngine;
using Uniject;
using Uniject.Impl;
using Zenject;
using ILogger = Imagine.Interface.Framework.ILogger;
using Object = UnityEngine.Object;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(UIButton))]
    [RequireComponent(typeof(BoxCollider))]
    public class NavMenuButton : MonoBehaviour, INavMenuButton
    {
        [Inject]
        private IPauseScreen _pauseScreen;

        [Inject]
        private IPauseButton _pauseButton;

        protected UIButton _button;
        protected UISprite _graphic;
        protected BoxCollider _boxCollider;

        private const float ACTIVE_ALPHA = 1f;
        private const float INACTIVE_ALPHA = 0.5f;

        private bool _blinking;
        private float _blinkTimer;
        private const float BLINK_INTERVAL = 0.5f;
        private bool _blinkIn = true;
        private bool _isActive = true;
        private bool _canReEnable = true;

        

        public virtual void Start()
        {
            _button = GetComponent<UIButton>();
            _boxCollider = GetComponent<BoxCollider>();
            // Requires a child named "Sprite" that carries a UISprite; if there is no such child,
            // transform.Find returns null and this line throws.
            _graphic= transform.Find("Sprite").GetComponent<UISprite>();

            _pauseScreen.ContinuePressed += ContinuePressed;
            _pauseButton.PauseButtonPressed += PauseButtonPressed;
        }

        public void Update()
        {
            // While the button is inactive the timer does not advance, so blinking freezes in its
            // current phase.
            if (_blinking && _isActive)
            {
                // Time.deltaTime is scaled, so blinking also stops while Time.timeScale is 0.
                _blinkTimer += Time.deltaTime;
                // _blinkIn true means the button is currently showing Pressed. After 0.5 s it
                // switches to Normal, and after another 0.5 s back to Pressed, giving a one-second
                // cycle.
                if (_blinkIn)
                {
                    if (_blinkTimer >= BLINK_INTERVAL)
                    {
                        _blinkIn = false;
                        _blinkTimer = 0;
                        _button.SetState(UIButtonColor.State.Normal, true);
                    }
                }
                else
                {
                    if (_blinkTimer >= BLINK_INTERVAL)
                    {
                        _blinkIn = true;
                        _blinkTimer = 0;
                        _button.SetState(UIButtonColor.State.Pressed, true);
                    }
                }
            }
        }

        public void EnableButton()
        {
            // Once DisableButton has been called with permanent set to true, nothing sets this
            // flag back, so the call is ignored from then on.
            if (_canReEnable)
            {
                _boxCollider.enabled = true;
                // If blinking was requested while the button was disabled, the cycle restarts here
                // from the Pressed phase.
                if (_blinking)
                {
                    _blinkTimer = 0;
                    _blinkIn = true;
                    _button.SetState(UIButtonColor.State.Pressed, true);
                }
                else
                {
                    _button.SetState(UIButtonColor.State.Normal, true);
                }

                _graphic.alpha = ACTIVE_ALPHA;
                _isActive = true;
            }
        }

        public void DisableButton(bool permanent = false, bool disableCollider = true)
        {
            // With disableCollider false, the button looks disabled but still receives clicks.
            _boxCollider.enabled = !disableCollider;
            _button.SetState(UIButtonColor.State.Disabled, true);
            _graphic.alpha = INACTIVE_ALPHA;
            // The blinking flag is left as it is, so a later EnableButton resumes the blink.
            _isActive = false;

            if (permanent)
            {
                _canReEnable = false;
            }
        }

        public void Blink()
        {
            _blinking = true;
            // When the button is inactive, only the flag is set; EnableButton starts the visible
            // blink later.
            if (_isActive)
            {
                _blinkTimer = 0;
                _blinkIn = true;
                _button.SetState(UIButtonColor.State.Pressed, true);
            }
        }

        public void StopBlink()
        {
            _blinking = false;
            _blinkTimer = 0;
            // Setting this to false has no effect while blinking is off, because Blink resets it
            // to true.
            _blinkIn = false;
            _button.SetState(UIButtonColor.State.Normal, true);
        }

        private void ContinuePressed(object sender, PauseScreenClickedEventArgs pauseScreenClickedEventArgs)
        {
            EnableButton();
        }

        private void PauseButtonPressed()
        {
            DisableButton();
        }
    }
}
