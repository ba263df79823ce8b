/*
 * Yes/no dialog. ShowMenu sets its message and button texts and then slides it in through the
 * required tween component. Each button raises YesPressed or NoPressed and then slides the dialog
 * out.
 */
using System;
using QuaviTix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Imagine.Mercury {
    /// <summary>
    /// Menu asking the user to confirm or decline. Controlled via TweenableRectTransformPosition.
    /// </summary>
    [RequireComponent(typeof(TweenableRectTransformPosition))]
    public class uConfirmMenu : MonoBehaviour, IConfirmMenu {

        #region Events
        public event Action YesPressed;
        public event Action NoPressed;
        #endregion

        #region Inspector Variables
        public Text MessageText;
        public Text ConfirmText;
        public Text DeclineText;
        #endregion

        #region Member Variables
        protected bool _isOpen;
        #endregion

        #region Properties
        protected TweenableRectTransformPosition Tween {
            // The tween component is looked up on first use and cached, so it is available
            // whichever method runs first.
            get { return _tween ?? (_tween = GetComponent<TweenableRectTransformPosition>()); }
        } protected TweenableRectTransformPosition _tween;

        public virtual void ShowMenu(string message) {
            // The one-argument overload labels the buttons "Yes" and "No".
            ShowMenu(message, "Yes", "No");
        }

        public void ShowMenu(string message, string confirmText, string declineText) {
            MessageText.text = message;
            ConfirmText.text = confirmText;
            DeclineText.text = declineText;
            Tween.TweenIn();
        }

        public virtual void YesButtonPressed() {
            // The event fires before the slide-out starts, so handlers run while the dialog is
            // still in place.
            YesPressed.RaiseAction();
            Tween.TweenOut();
        }
        public virtual void NoButtonPressed() {
            NoPressed.RaiseAction();
            Tween.TweenOut();
        }
        #endregion

    }
}
