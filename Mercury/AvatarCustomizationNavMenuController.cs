/*
 * Relays the input controller's protected-keys event as the parameterless ProtectedKeysPressed,
 * which the admin password menu listens to.
 */
using UnityEngine;
using Zenject;
using Imagine.Interface.Manager;
using Uniject;
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;

namespace Imagine.Mercury
{
	public class AvatarCustomizationNavMenuController : MonoBehaviour, IAdminPasswordMenuTrigger
	{
		public event System.Action ProtectedKeysPressed;

		[Inject]
		private IInputController _inputController;

		public void Start ()
		{
			_inputController.ProtectedKeys += ProtectedKeys;
		}

		private void ProtectedKeys (object sender, ProtectedKeysEventArgs e)
		{
			// The sender and event arguments are dropped; listeners learn only that the keys were
			// pressed.
			ProtectedKeysPressed.RaiseAction ();
		}
	}
}
