/*
 * Slides the customizer menu in and out by playing one position tween forward on open and in
 * reverse on close. The protected-keys event also counts as a close.
 */
using Imagine.Mercury;
using UnityEngine;
using Zenject;

public class MazelCoasterCustomizerMenuController : MonoBehaviour
{
	#region Private Members

	[Inject]
	private IAdminPasswordMenuTrigger _adminPasswordMenuTrigger;
	
	#endregion

	public TweenPosition CustomizerMenuTween;

	#region Injected Members

	[Inject]
	public ICustomizerTrigger CustomizerTrigger { get; set; }

	#endregion

	public void Start()
	{
		CustomizerTrigger.OpenCustomizerButtonPressed += OpenMenu;
		CustomizerTrigger.CloseCustomizerButtonPressed += CloseMenu;
		// Protected keys also close the menu, matching the camera and character managers, which
		// treat that event as a customizer close.
		_adminPasswordMenuTrigger.ProtectedKeysPressed += CloseMenu;
	}

	private void OpenMenu()
	{
		CustomizerMenuTween.PlayForward();
	}

	private void CloseMenu()
	{
		CustomizerMenuTween.PlayReverse();
	}
}
