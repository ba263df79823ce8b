/*
 * Gates the admin menu behind a password: when the trigger reports protected keys, the panel
 * clears its field and slides in on a position tween. Submit compares the entered text to a fixed
 * string, always closes the panel, and then raises AdminPasswordCorrect or AdminPasswordIncorrect;
 * the admin menu opens on the correct event.
 */
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	[RequireComponent(typeof(TweenPosition))]
	public class AvatarCustomizationAdminPasswordMenuController : MonoBehaviour, IAdminPasswordMenuController
	{
		public event System.Action AdminPasswordIncorrect;

		public event System.Action AdminPasswordCorrect;

		public event System.Action AdminPasswordMenuCloseTriggered;

		[Inject]
		private IAdminPasswordMenuTrigger _adminPasswordMenuTrigger;

		[Inject ("PasswordField")]
		private IUIInput _passwordInput;

		private TweenPosition _tween;

		[PostInject]
		public void ManualInjection ()
		{
			_tween = GetComponent<TweenPosition> ();
		}

		public void Start ()
		{
			_adminPasswordMenuTrigger.ProtectedKeysPressed += ProtectedKeysPressed;
		}

		private void ProtectedKeysPressed ()
		{
			// Clearing before opening stops a previous attempt's text from showing again.
			_passwordInput.value = string.Empty;
			OpenMenu ();
		}

		private void OpenMenu ()
		{
			_tween.PlayForward ();
		}

		public void CloseMenu ()
		{
			_tween.PlayReverse ();
			AdminPasswordMenuCloseTriggered.RaiseAction ();
		}

		public void Submit ()
		{
			if (_passwordInput.value == "ADMIN_PASSWORD_PLACEHOLDER") {
				// Closing first means AdminPasswordMenuCloseTriggered fires before the result
				// event, so this panel is already hiding when the admin menu opens.
				CloseMenu ();
				AdminPasswordCorrect.RaiseAction ();
			} else {
				CloseMenu ();
				AdminPasswordIncorrect.RaiseAction ();
			}
		}
	}
}
