/*
 * Keeps this uNavMenuButton in step with the sell-back flow: activating the injected sell-back
 * action disables it, and either answer in the sell-back confirm menu enables it again.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	public class JungleHabitatNavMenuStoreButton : MonoBehaviour
	{
		[Inject("Sellback")] private IConfirmMenu _confirmMenu;
		[Inject("Sellback")] private ActivatableAction _sellBackButtonAction;

		private uNavMenuButton _navMenuButton;

		public void Start()
		{
			_navMenuButton = GetComponent<uNavMenuButton>();
			_confirmMenu.YesPressed += _navMenuButton.EnableControl;
			_confirmMenu.NoPressed += _navMenuButton.EnableControl;
			_sellBackButtonAction.Activated += () =>
			{
				_navMenuButton.DisableControl(false, true);
			};
		}
	}
}
