/*
 * Password prompt for the admin menu: a protected-key trigger clears the input and slides the
 * panel in, and Submit closes the panel and raises AdminPasswordCorrect or AdminPasswordIncorrect.
 * The admin menu controller listens for the correct event to open itself.
 */
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;
using System;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(TweenPosition))]
    public class MazelCoasterAdminPasswordMenuController : MonoBehaviour, IAdminPasswordMenuController
    {
        [Inject]
        private IAdminPasswordMenuTrigger _adminPasswordMenuTrigger;

        //hack: can't inject TweenPosition because there is more than one, so must get component in PostInject
        private TweenPosition _tween;

        [Inject("PasswordField")]
        private IUIInput _passwordInput;

        #region IAdminMenuController Members

        public event Action AdminPasswordIncorrect;
        public event Action AdminPasswordCorrect;
        public event Action AdminPasswordMenuCloseTriggered;

        #endregion IAdminMenuController Members

        [PostInject]
        public void ManualInjection()
        {
            _tween = GetComponent<TweenPosition>();
        }

        public void Start()
        {
            _adminPasswordMenuTrigger.ProtectedKeysPressed += ProtectedKeysPressed;
        }

        #region IAdminPasswordMenuController implementation

        private void ProtectedKeysPressed()
        {
            // Clearing first means an earlier attempt never shows when the panel reopens.
            _passwordInput.value = string.Empty;
            OpenMenu();
        }

        public void OpenMenu()
        {
            _tween.PlayForward();
        }

        public void CloseMenu()
        {
            _tween.PlayReverse();
            // Raised on each close, including both closes inside Submit.
            AdminPasswordMenuCloseTriggered.RaiseAction();
        }

        /* Called by button - DO NOT RENAME */

        public void Submit()
        {
            // Exact, case-sensitive comparison with a fixed string; both outcomes close the panel
            // first, so the close event fires before the result event.
            if (_passwordInput.value == "ADMIN_PASSWORD_PLACEHOLDER")
            {
                CloseMenu();
                AdminPasswordCorrect.RaiseAction();
            }
            else
            {
                CloseMenu();
                AdminPasswordIncorrect.RaiseAction();
            }
        }

        #endregion IAdminPasswordMenuController
    }
}
