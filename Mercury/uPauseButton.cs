/*
 * A button whose click shows the pause screen's main mode, pauses through the pauseable manager
 * and raises PauseButtonPressed. The pause screen's Continue event unpauses through the same
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Imagine.Interface.Manager;
using Zenject;

namespace Imagine.Mercury
{
	[RequireComponent(typeof(Button))]
	public class uPauseButton : MonoBehaviour, IPauseButton 
	{
		[Inject]
		private IPauseScreen _pauseScreen;
		[Inject]
		private IPauseableManager _pauseableManager;
		private Button _button;

		public event System.Action PauseButtonPressed;
		
		public void Start()
		{
			_button = GetComponent<Button>();
			_button.onClick.AddListener(OnClick);
			_pauseScreen.ContinuePressed += ContinuePressed;
		}
		
		public void OnClick()
		{
			_pauseScreen.Show(PauseScreenMode.Main);
			_pauseableManager.Pause();
			// uSpinButton listens to this event to disable itself.
			QuaviTix.Extensions.ActionExtensions.RaiseAction(PauseButtonPressed);
		}
		
		private void ContinuePressed(System.Object sender, System.EventArgs e)
		{
			_pauseableManager.Unpause();
		}
	}
}
