/*
 * While held, spins the injected spinnable left or right once per frame according to Direction.
 * The collider is disabled when the pause button is pressed and enabled again when continue is
 * pressed on the pause screen, so new presses are not received while paused.
 */
using Imagine.Interface.Manager;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	[RequireComponent(typeof(UIButton))]
	public class SpinButton : MonoBehaviour
	{
		[Inject] private ISpinnable _spinnable;
		[Inject] private IPauseScreen _pauseScreen;
		[Inject] private IPauseButton _pauseButton;

		public SpinDirection Direction;

		private Collider _collider;
		private bool _held;

		public void Start()
		{
			_collider = GetComponent<Collider>();

			_pauseScreen.ContinuePressed += ContinuePressed;
			_pauseButton.PauseButtonPressed += PauseButtonPressed;
		}

		public void Update()
		{
			if (_held)
			{
				if (Direction == SpinDirection.Left)
				{
					_spinnable.SpinLeft();
				}
				else if (Direction == SpinDirection.Right)
				{
					_spinnable.SpinRight();
				}
			}
		}

		/// <summary>
		/// NGUI sends OnPress with true on press and false on release, bracketing the frames in
		/// which Update spins.
		/// </summary>
		public void OnPress(bool isDown)
		{
			_held = isDown;
		}

		private void ContinuePressed(object sender, PauseScreenClickedEventArgs e)
		{
			_collider.enabled = true;
		}

		private void PauseButtonPressed()
		{
			_collider.enabled = false;
		}
	}
}
