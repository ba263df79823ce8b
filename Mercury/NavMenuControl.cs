/*
 * Base for nav menu buttons that react to pausing, time-outs and blinking. Start caches the
 * Selectable, its Image and its sprite state, then subscribes to the pause screen, pause button
 * and reward timer. Pausing disables the control and continuing re-enables it. Running out of time
 * can disable it permanently, after which enables are ignored. Blinking swaps the Image's override
 * sprite between the pressed sprite and none, and only advances while the control is active.
 */
using Imagine.Interface.Manager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury
{
    public abstract class NavMenuControl : MonoBehaviour, INavMenuControl
    {
        [Inject] private IPauseScreen _pauseScreen;

        [Inject] private IPauseButton _pauseButton;

        [Inject] private IRewardGameTimer _rewardGameTimer;

        protected Selectable _control;
        protected Image _buttonSprite;
        protected Sprite _normalSprite;
        /// <summary>
        /// A copy of the Selectable's sprite states, taken in Start. Its pressed sprite is the
        /// blink highlight.
        /// </summary>
        protected SpriteState _spriteState;
        
        protected Color _activeColor;
        protected Color _inactiveColor;

        protected const float ACTIVE_ALPHA = 1f;
        protected const float INACTIVE_ALPHA = 0.5f;

        public bool DisablesOnTimeout = true;

        private const float BLINK_INTERVAL = 0.5f;
        private bool _blinking = false;
        private float _blinkTimer = 0f;
        private bool _blinkIn = true;

        private bool _isActive = true;
        /// <summary>
        /// Cleared by a permanent disable and not set back in this class, so after that
        /// EnableControl returns early.
        /// </summary>
        protected bool _canReEnable = true;

        public virtual void Start()
        {
            _control = GetComponent<Selectable>();
            _buttonSprite = GetComponent<Image>();
            _normalSprite = GetComponent<Image>().sprite;
            _spriteState = _control.spriteState;

            _pauseScreen.ContinuePressed += ContinuePressed;
            _pauseButton.PauseButtonPressed += PauseButtonPressed;
            _rewardGameTimer.OutOfTime += OutOfTime;
        }

        public void Update()
        {
            // While inactive, the blink holds its timer and current sprite until the control is
            // enabled again.
            if (_blinking && _isActive)
            {
                _blinkTimer += Time.deltaTime;
                if (_blinkIn)
                {
                    if (_blinkTimer >= BLINK_INTERVAL)
                    {
                        _blinkIn = false;
                        _blinkTimer = 0f;
                        // Each phase lasts BLINK_INTERVAL: the pressed sprite shows for 0.5 s,
                        // then the normal one for 0.5 s, a full cycle of 1 s.
                        _buttonSprite.overrideSprite = null;
                    }
                }
                else
                {
                    if (_blinkTimer >= BLINK_INTERVAL)
                    {
                        _blinkIn = true;
                        _blinkTimer = 0f;
                        _buttonSprite.overrideSprite = _spriteState.pressedSprite;
                    }
                }
            }
        }

        public virtual void EnableControl()
        {
            if (!_canReEnable)
            {
                return;
            }

            _control.interactable = true;
            // Restarting on the pressed sprite makes a pending blink visible at once. Otherwise
            // any leftover override is cleared.
            if (_blinking)
            {
                _blinkTimer = 0f;
                _blinkIn = true;
                _buttonSprite.overrideSprite = _spriteState.pressedSprite;
            }
            else
            {
                _buttonSprite.overrideSprite = null;
            }
            _isActive = true;
        }

        public virtual void DisableControl(bool permanent = false, bool disableButton = true)
        {
            // With disableButton false the button stays clickable, while _isActive still pauses
            // blinking.
            _control.interactable = disableButton ? false : true;
            _isActive = false;

            if (permanent)
            {
                _canReEnable = false;
            }
        }

        public void Blink()
        {
            _blinking = true;
            // When inactive, only the flag is set, and EnableControl starts the visible blink
            // later.
            if (_isActive)
            {
                _blinkTimer = 0f;
                _blinkIn = true;
                _buttonSprite.overrideSprite = _spriteState.pressedSprite;
            }
        }

        public void StopBlink()
        {
            _blinking = false;
            _blinkTimer = 0f;
            // Blink and EnableControl set this back to true before the next blink starts.
            _blinkIn = false;
            _buttonSprite.overrideSprite = null;
        }

        private void ContinuePressed(object sender, PauseScreenClickedEventArgs pauseScreenClickedEventArgs)
        {
            EnableControl();
        }

        private void PauseButtonPressed()
        {
            DisableControl(false, true);
        }

        private void OutOfTime()
        {
            if (DisablesOnTimeout)
            {
                // The disable is permanent, so a later ContinuePressed cannot re-enable the
                // control.
                DisableControl(true, true);
            }
        }
    }
}
