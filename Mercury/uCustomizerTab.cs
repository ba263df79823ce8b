/*
 * Customizer tab backed by a Toggle. It slides its panel in or out through an assigned tween and
 * is tinted from the injected IColors when enabled or disabled. Activate and Deactivate move the
 * panel and remember whether it is active. Enable restores that remembered position, while Disable
 * always slides the panel out. Pausing turns the Toggle component off and Continue turns it back
 * on.
 */
using System.Linq;
using Imagine.Interface.Manager;
using UnityEngine;
using UnityEngine.UI;
using Uniject.Impl;
using Zenject;

namespace Imagine.Mercury {
    /// <summary>
    /// This class is seperate from the customizer button
    /// as we won't always need a specific tab script.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class uCustomizerTab : MonoBehaviour, IActivatableUIElement {

        #region Injection
        [Inject]
        private IPauseScreen _pauseScreen;

        [Inject]
        IPauseButton _pauseButton;

        [Inject]
        IColors _colors;
        #endregion

        #region Inspector Variables
        public TweenableRectTransformPosition Tween;
        #endregion

        #region Member Variables
        private Toggle _toggle;
        private Image _graphic;
        private bool _initialized;
        private bool _isActive;
        #endregion

        public virtual void Start() {
            _pauseScreen.ContinuePressed += PauseScreenContinuePressed;
            _pauseButton.PauseButtonPressed += PauseButtonPressed;
            // Enable or Disable may already have run Initialize before Start, and this flag
            // prevents repeating the lookups.
            if (!_initialized) {
                Initialize();
            }
        }

        private void Initialize() {
            _toggle = GetComponent<Toggle>();
            _graphic = transform.Find("Image").GetComponent<Image>();
            _initialized = true;
        }
        #region Custom Callbacks
        private void PauseScreenContinuePressed(object sender, PauseScreenClickedEventArgs e) {
            // This sets the component's enabled flag, which is separate from the interactable flag
            // set by Enable and Disable.
            _toggle.enabled = true;
        }
        private void PauseButtonPressed() {
            _toggle.enabled = false;
        }
        #endregion

        public void Activate() {
            Tween.TweenIn();
            // _isActive survives a Disable, so a later Enable slides the panel back in if it was
            // active.
            _isActive = true;
        }
        public void Deactivate() {
            Tween.TweenOut();
            _isActive = false;
        }
        public void Enable() {
            if (!_initialized) {
                Initialize();
            }
            _graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
            _toggle.interactable = true;
            if (_isActive) {
                Tween.TweenIn();
            } else {
                Tween.TweenOut();
            }
        }
        public void Disable() {
            if (!_initialized) {
                Initialize();
            }
            _graphic.color = _colors.DisabledTabSpriteColor.ToUnityColor();
            _toggle.interactable = false;
            Tween.TweenOut();
        }
    }
}
