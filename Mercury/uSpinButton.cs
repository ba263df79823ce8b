/*
 * While the button is held, calls SpinLeft or SpinRight on the injected spinnable every frame,
 * depending on Direction. Pointer down and up only change the held flag while the control is
 * active. Pressing pause deactivates the control and disables the button component, and Continue
 * on the pause screen restores both.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Imagine.Interface.Manager;
using Zenject;

namespace Imagine.Mercury
{
	[RequireComponent(typeof(Button))]
	public class uSpinButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[Inject]
		private ISpinnable _spinnable;
		[Inject]
		private IPauseScreen _pauseScreen;
		[Inject]
		private IPauseButton _pauseButton;
		public SpinDirection Direction;
		private Button _button;
		private bool _held;
		private bool _active = true;

		public void Start()
		{
			_button = GetComponent<Button>();
			_pauseScreen.ContinuePressed += ContinuePressed;
			_pauseButton.PauseButtonPressed += PauseButtonPressed;
		}

		public void Update()
		{
			if(_held)
			{
				// A Direction other than Left or Right spins nothing.
				if(Direction == SpinDirection.Left)
					_spinnable.SpinLeft();
				else if(Direction == SpinDirection.Right)
					_spinnable.SpinRight();
			}
		}

		public void OnPointerDown(PointerEventData e)
		{
			if(_active)
				_held = true;
		}

		public void OnPointerUp(PointerEventData e)
		{
			// While inactive, releasing the pointer leaves _held as it was.
			if(_active)
				_held = false;
		}

		private void ContinuePressed(System.Object sender, PauseScreenClickedEventArgs e)
		{
			_button.enabled = true;
			_active = true;
		}

		private void PauseButtonPressed()
		{
			_button.enabled = false;
			_active = false;
		}
	}
}
