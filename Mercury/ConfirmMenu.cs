/*
 * Shows a yes/no prompt by setting its labels and playing a position tween forward. After raising
 * YesPressed or NoPressed it closes by playing the same tween in reverse. ManualInjection must run
 * before any ShowMenu call, because it assigns Message and the tween.
 */
using System;
using UnityEngine;
using Zenject;
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(UITweener))]
    public class ConfirmMenu : MonoBehaviour, IConfirmMenu
    {
        public UILabel MessageInjection;
        public UILabel ConfirmText;
        public UILabel DeclineText;

        public IUILabel Message;

        protected TweenPosition _tween;

        protected bool _isOpen;

        public event Action YesPressed;
        public event Action NoPressed;

        #region Interface Methods
        [PostInject]
        public virtual void ManualInjection()
        {
            Message = MessageInjection;
            _tween = GetComponent<TweenPosition>();
        }

        public virtual void ShowMenu(string message)
        {
            // The default button captions are "Yes" and "No".
            ShowMenu(message, "Yes", "No");
        }

        public void ShowMenu(string message, string confirmText, string declineText)
        {
            Message.text = message;
            ConfirmText.text = confirmText;
            DeclineText.text = declineText;
            OpenMenu();
        }

        public void OpenMenu()
        {
            _tween.PlayForward();
        }

        public void CloseMenu()
        {
            _tween.PlayReverse();
        }

        public virtual void YesButtonPressed()
        {
            // Subscribers are raised before the reverse tween starts.
            YesPressed.RaiseAction();
            CloseMenu();
        }

        public virtual void NoButtonPressed()
        {
            // Same order as the yes path: listeners first, then the close tween.
            NoPressed.RaiseAction();
            CloseMenu();
        }
        #endregion
    }
}
