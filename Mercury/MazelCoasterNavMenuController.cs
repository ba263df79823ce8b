/*
 * Turns button presses, admin password results, track events and timer events into one
 * MazelCoasterUIState, and announces each change through ChangeNGUIState. It also implements the
 * trigger interfaces that the camera, character and menu components subscribe to, raising those
 * events alongside state changes. Starting a ride costs a fixed fee paid through the pay-to-ride
 * confirm menu. Once the timers lock riding, only stopping a ride is allowed. When forced to
 * leave, it waits for a ride in progress to complete before calling LetsGo.
 */
using System;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Mercury.Extensions;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	public class MazelCoasterNavMenuController : MonoBehaviour, IAdminPasswordMenuTrigger, ICameraTrigger, ICustomizerTrigger
	, ILetsGoTrigger, INavMenuController, IPlayTrigger, ISellbackTrigger, IStoreTrigger
	{
		/// <summary>
		/// Checked in TogglePlaying but deducted only when Yes is pressed in the confirm menu.
		/// </summary>
		private const int PAY_TO_RIDE_PRICE = 20;

		private MazelCoasterUIState _uiState;
		/// <summary>
		/// Set when leaving is forced during a ride, so CompletedRiding calls LetsGo.
		/// </summary>
		private bool _waitingToFinish;
		private bool _ridingLocked;
		private bool _tooLateMessageDisplayed;

		public event Action PlayButtonPressed;
		public event Action StopButtonPressed;
		public event Action OpenStoreButtonPressed;
		public event Action CloseStoreButtonPressed;
		public event Action CameraButtonPressed;
		public event Action OpenCustomizerButtonPressed;
		public event Action CloseCustomizerButtonPressed;
		public event Action ProtectedKeysPressed;
		public event Action SellbackRequested;
		public event EventHandler<MazelCoasterNGUIStateChangeEventArgs> ChangeNGUIState;

		#region InjectedMembers

		[Inject]
		private IStudentData _studentData;

		[Inject]
		private ITrackManager _trackManager;

		[Inject]
		private Uniject.IInputController _inputController;

		[Inject]
		private IAdminMenuController _adminMenuController;

		[Inject]
		private IAdminPasswordMenuController _adminPasswordMenuController;

		[Inject]
		private IHabitatTimers _habitatTimers;

		[Inject]
		private Activities.Activity _activity;

		[Inject]
		private IPauseScreen _pauseScreen;

		[Inject]
		private IPauseableManager _pauseableManager;

		/// <summary>
		/// The named binding selects the pay-to-ride confirm menu.
		/// </summary>
		[Inject("PayToRide")]
		private IConfirmMenu _confirmMenu;

		[Inject]
		private Activities.OverlayScreen _overlayScreen;

		[Inject]
		private MazelCoasterBoosterMessages _booster;
		#endregion

		public void Start()
		{
			_trackManager.CompletedRiding += CompletedRiding;
			_trackManager.TrackPieceSelected += TrackPieceSelected;
			_trackManager.PlacingTrackPiece += PlacingTrackPiece;
			_trackManager.FinishedPlacingTrackPiece += FinishedPlacingTrackPiece;

			_inputController.ProtectedKeys += ProtectedKeys;

			_adminMenuController.AdminMenuCloseTriggered += AdminMenuCloseTriggered;
			_adminPasswordMenuController.AdminPasswordCorrect += AdminPasswordCorrect;
			_adminPasswordMenuController.AdminPasswordIncorrect += AdminMenuCloseTriggered;
			_adminPasswordMenuController.AdminPasswordMenuCloseTriggered += AdminMenuCloseTriggered;

			_habitatTimers.Lock += () => _ridingLocked = true;
			_habitatTimers.OutOfTime += OutOfTime;
			_habitatTimers.ForceLetsGo += ForceLetsGo;

			_confirmMenu.YesPressed += PayToRideYesPressed;
			_confirmMenu.NoPressed += PayToRideNoPressed;

			_pauseScreen.ContinuePressed += PauseScreenOnContinuePressed;

			// Announces the starting None state so listeners begin in step.
			ChangeState(MazelCoasterUIState.None);
		}

		public void TogglePlaying()
		{
			// Once locked, starting a ride is refused; stopping one still goes through. The message
			// is shown on the first refused press only.
			if (_ridingLocked && _uiState != MazelCoasterUIState.Riding)
			{
				if (!_tooLateMessageDisplayed)
					_booster.TooLateToRide();
				_tooLateMessageDisplayed = true;
				return;
			}

			// Only starting a ride needs funds. With 19 bits and a price of 20, the press shows a
			// message and changes nothing.
			if (_uiState != MazelCoasterUIState.Riding && _studentData.BoosterBits < PAY_TO_RIDE_PRICE)
			{
				_booster.NotEnoughMoneyToRide();
				return;
			}

			if (_uiState == MazelCoasterUIState.Riding)
			{
				StopButtonPressed.RaiseAction();
				ChangeState(MazelCoasterUIState.None);
			}
			else
			{
				// Nothing is charged yet. Yes pays, raises PlayButtonPressed and enters Riding,
				// while No returns to None.
				ChangeState(MazelCoasterUIState.Confirm);
				_confirmMenu.ShowMenu("It costs " + PAY_TO_RIDE_PRICE + " Booster Bits to ride.", "Ok", "Cancel");
			}
		}

		private void PayToRideYesPressed()
		{
			_studentData.RemoveBoosterBits(PAY_TO_RIDE_PRICE);
			PlayButtonPressed.RaiseAction();
			ChangeState(MazelCoasterUIState.Riding);
		}

		private void PayToRideNoPressed()
		{
			ChangeState(MazelCoasterUIState.None);
		}

		#region Private Members

		private void ProtectedKeys(object sender, ProtectedKeysEventArgs e)
		{
			// The state is set before ProtectedKeysPressed fires. Its listeners close the
			// customizer menu, view and model placement.
			ChangeState(MazelCoasterUIState.AdminPassword);
			ProtectedKeysPressed.RaiseAction();
		}

		private void AdminMenuCloseTriggered()
		{
			ChangeState(MazelCoasterUIState.None);
		}

		private void AdminPasswordCorrect()
		{
			ChangeState(MazelCoasterUIState.Admin);
		}

		private void OutOfTime()
		{
			ChangeState(MazelCoasterUIState.None);
		}

		private void CompletedRiding()
		{
			ChangeState(MazelCoasterUIState.None);

			if (_waitingToFinish)
				LetsGo();
		}

		private void TrackPieceSelected(object sender, EventArgs e)
		{
			ChangeState(MazelCoasterUIState.PlacingTrack);
		}

		public void ToggleStoreOpen()
		{
			// The toggle depends only on the current state, so any state other than Store opens
			// the store.
			if (_uiState == MazelCoasterUIState.Store)
			{
				CloseStoreButtonPressed.RaiseAction();
				ChangeState(MazelCoasterUIState.None);
			}
			else
			{
				OpenStoreButtonPressed.RaiseAction();
				ChangeState(MazelCoasterUIState.Store);
			}

		}

		public void ToggleCamera()
		{
			// Changes no UI state. The camera manager decides which view follows.
			CameraButtonPressed.RaiseAction();
		}

		public void ToggleCustomizerOpen()
		{
			if (_uiState == MazelCoasterUIState.Customizer)
			{
				CloseCustomizerButtonPressed.RaiseAction();
				ChangeState(MazelCoasterUIState.None);
			}
			else
			{
				OpenCustomizerButtonPressed.RaiseAction();
				ChangeState(MazelCoasterUIState.Customizer);
			}
		}

		private void ForceLetsGo()
		{
			// During a ride, leaving is deferred until CompletedRiding.
			if (_trackManager.IsPlaying)
				_waitingToFinish = true;

			else
				LetsGo();
		}

		public void LetsGo()
		{
			_overlayScreen.Show();
			_activity.LetsGo();
		}

		public void Pause()
		{
			ChangeState(MazelCoasterUIState.PauseScreen);
		}

		private void PauseScreenOnContinuePressed(object sender, PauseScreenClickedEventArgs pauseScreenClickedEventArgs)
		{
			// Returns to Riding or None based on whether the track is actually playing, then has
			// the pause manager unpause.
			if (_trackManager.IsPlaying)
				ChangeState(MazelCoasterUIState.Riding);
			else
				ChangeState(MazelCoasterUIState.None);

			_pauseableManager.Unpause();
		}

		public void Sellback()
		{
			ChangeState(MazelCoasterUIState.SellbackConfirm);
			SellbackRequested.RaiseAction();
		}

		private void PlacingTrackPiece()
		{
			ChangeState(MazelCoasterUIState.PlacingTrack);
		}

		private void FinishedPlacingTrackPiece()
		{
			ChangeState(MazelCoasterUIState.None);
		}

		/// <summary>
		/// Every state change passes through here, and the event is raised with a null sender.
		/// </summary>
		private void ChangeState(MazelCoasterUIState state)
		{
			_uiState = state;
			ChangeNGUIState.RaiseEvent(null, new MazelCoasterNGUIStateChangeEventArgs(_uiState));
		}


		#endregion
	}
}
