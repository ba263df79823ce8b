using Imagine.Interface;
using Imagine.Interface.Manager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury {
    /// <summary>
    /// Super simple base class of button for customization.
    /// Subclasses define what happens when the button is pressed.
    /// </summary>
	[RequireComponent(typeof(Button))]
    public abstract class uCustomizerButton : MonoBehaviour {
        #region Injection
        [Inject]
        IPauseScreen _pauseScreen;

        [Inject]
        IPauseButton _pauseButton;
        #endregion

        #region Member Variables
        protected Button _button;
        protected bool _active = true;
        #endregion

        [PostInject]
        public virtual void ManualInjection() {}
        public virtual void Start() {
            _button = GetComponent<Button>();
            // Clicks are routed to the subclass's Activate.
            _button.onClick.AddListener(Activate);

            
            _pauseButton.PauseButtonPressed += PauseButtonPressed;
            _pauseScreen.ContinuePressed += PauseScreenContinuePressed;
        }
        public virtual void EnableButton() {
            _button.enabled = true;
            _active = true;
        }
        public virtual void DisableButton() {
            _button.enabled = false;
            _active = false;
        }
        #region Custom Callbacks
        private void PauseButtonPressed() {
            // Pausing disables only the Button component and leaves _active unchanged.
            _button.enabled = false;
        }
        private void PauseScreenContinuePressed(object sender, PauseScreenClickedEventArgs e) {
            // Continue restores the Button component to the state saved in _active,
            // so a button that was disabled before the pause stays disabled.
            _button.enabled = _active;
        }

        protected abstract void Activate();
        #endregion
    }
}
