/*
 * Runs four timers created after injection with durations of 50, 60, 90 and 100 seconds,
 * escalating toward leaving the activity. At 50 seconds it warns and blinks play, at 60 it locks
 * riding, at 90 it disables the other menu buttons and prompts Lets Go, and at 100 it forces
 * leaving. Ride checks mostly skip only the spoken messages, but the 50-second warning is skipped
 * entirely during a ride. Registering in Start lets the pause manager drive Pause and Unpause,
 * which forward to every timer.
 */
using System;
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	public class MazelCoasterHabitatTimers : MonoBehaviour, IPauseable, IHabitatTimers
	{
		private const float WARNING_SECONDS = 50f;
		private const float LOCK_SECONDS = 60f;
		private const float OUT_OF_TIME_SECONDS = 90f;
		private const float MAX_SECONDS = 100f;

		[Inject]
		private IPauseableManager _pauseableManager;

		[Inject]
		private ITrackManager _trackManager;

		[Inject]
		private ITimerFactory _timerFactory;

		[Inject]
		private MazelCoasterBoosterMessages _booster;

		#region Public Members

		public event Action Lock;
		public event Action OutOfTime;
		public event Action ForceLetsGo;

		public MazelCoasterNavMenuButton PlayButton;
		public MazelCoasterNavMenuButton CameraButton;
		public MazelCoasterNavMenuButton CustomizerButton;
		public MazelCoasterNavMenuButton StoreButton;
		public MazelCoasterNavMenuButton LetsGoButton;

		private ITimer _warningTimer;
		private ITimer _lockTimer;
		private ITimer _outOfTimeTimer;
		private ITimer _maxTimeTimer;

		#endregion


		[PostInject]
		public void ManualInjection()
		{
			_warningTimer = _timerFactory.Create(WarningTimerComplete, WARNING_SECONDS, false, true);
			_lockTimer = _timerFactory.Create(LockTimerComplete, LOCK_SECONDS, false, true);
			_outOfTimeTimer = _timerFactory.Create(OutOfTimeTimerComplete, OUT_OF_TIME_SECONDS, false, true);
			_maxTimeTimer = _timerFactory.Create(MaxTimeTimerComplete, MAX_SECONDS, false, true);
		}

		public void Pause()
		{
			_warningTimer.Pause();
			_lockTimer.Pause();
			_outOfTimeTimer.Pause();
			_maxTimeTimer.Pause();
		}

		public void Unpause()
		{
			_warningTimer.Unpause();
			_lockTimer.Unpause();
			_outOfTimeTimer.Unpause();
			_maxTimeTimer.Unpause();
		}

		public void Start()
		{
			_pauseableManager.Register(this);
		}

		#region Private Members

		private void WarningTimerComplete()
		{
			if (_trackManager.IsPlaying)
				return;

			_booster.TimeToRideExpiring(10);
			PlayButton.Blink();
		}

		private void LockTimerComplete()
		{
			PlayButton.StopBlink();
			// Play stays disabled from here on. The nav menu also refuses new rides once Lock is
			// raised, though a current ride can still be stopped.
			PlayButton.DisableButton(true, true);

			if (!_trackManager.IsPlaying)
				_booster.TimeToGo();

			// Lock is raised even mid-ride.
			Lock.RaiseAction();
		}

		private void OutOfTimeTimerComplete()
		{
			// The nav menu drops back to the None state on this event.
			OutOfTime.RaiseAction();
			LetsGoButton.Blink();
			StoreButton.DisableButton(true, true);
			CameraButton.DisableButton(true, true);
			CustomizerButton.DisableButton(true, true);

			if (!_trackManager.IsPlaying)
				_booster.ClickLetsGo();
		}

		private void MaxTimeTimerComplete()
		{
			LetsGoButton.StopBlink();
			// The nav menu leaves at once, or after the current ride completes if one is playing.
			ForceLetsGo.RaiseAction();
		}

		#endregion
	}
}
