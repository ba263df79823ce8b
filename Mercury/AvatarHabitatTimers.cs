/*
 * Runs three timers for the avatar-building phase, at 75, 90 and 100 seconds. They are created
 * after injection, registered with the pause manager in Start, and paused or resumed together.
 * Each timer's completion handler raises its event and changes the nav buttons and booster
 * messages in stages. The stages are a warning lock, then out-of-time (blink Let's Go and disable
 * undo, reset and random), then a forced Let's Go.
 */
using System;
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class AvatarHabitatTimers : MonoBehaviour, IPauseable, IHabitatTimers
    {
        /// <summary>
        /// The three thresholds rise in order: warning at 75, out of time at 90, forced exit at
        /// 100.
        /// </summary>
        private const float WARNING_SECONDS    = 75f;
        private const float OUT_OF_TIME_SECONDS = 90f;
        private const float MAX_SECONDS        = 100f;

        [Inject] IPauseableManager _pauseableManager;
        [Inject] ITimerFactory     _timerFactory;

        /// <summary>
        /// Zenject resolves each of these by its string id, so each id needs a matching binding.
        /// </summary>
        [Inject("Undo")] INavMenuButton  _undoButton;
        [Inject("Reset")] INavMenuButton _resetButton;
        [Inject("Pause")] INavMenuButton _pauseButton;
        [Inject("LetsGo")] INavMenuButton _letsGoButton;
        [Inject("Random")] INavMenuButton _randomButton;

        private ITimer _lockTimer;
        private ITimer _outOfTimeTimer;
        private ITimer _forceLetsGoTimer;

        [Inject] private BoosterMessages _boosterMessages;

        public event Action Lock;
        public event Action OutOfTime;
        public event Action ForceLetsGo;


        #region MonoBehaviour

        [PostInject]
        public void ManualInjection()
        {
            // Created here rather than in a field initializer because _timerFactory only exists
            // after injection.
            _lockTimer = _timerFactory.Create(LockTimerComplete, WARNING_SECONDS, false, true);
            _outOfTimeTimer = _timerFactory.Create(OutOfTimeTimerComplete, OUT_OF_TIME_SECONDS, false, true);
            _forceLetsGoTimer = _timerFactory.Create(ForceLetsGoTimerComplete, MAX_SECONDS, false, true);
        }

        public void Start()
        {
            // Registering lets the pause manager call Pause and Unpause, which forward to all
            // three timers.
            _pauseableManager.Register(this);
        }

        #endregion

        #region IPauseable Functions

        public void Pause()
        {
            _lockTimer.Pause();
            _outOfTimeTimer.Pause();
            _forceLetsGoTimer.Pause();
        }

        public void Unpause()
        {
            _lockTimer.Unpause();
            _outOfTimeTimer.Unpause();
            _forceLetsGoTimer.Unpause();
        }

        #endregion

        #region Timers

        void LockTimerComplete()
        {
            Debug.Log("Sizzling Circuits! It's almost time to go!");
            _boosterMessages.TimeToGo();
            Lock.RaiseAction();
        }

        void OutOfTimeTimerComplete()
        {
            Debug.Log("Pause Scene");
            OutOfTime.RaiseAction();
            // The blink started here is stopped in ForceLetsGoTimerComplete when the 100-second
            // timer fires.
            _letsGoButton.Blink();
            _resetButton.DisableButton(true, true);
            _undoButton.DisableButton(true, true);
            _randomButton.DisableButton(true, true);
            _boosterMessages.ClickLetsGo();

        }

        void ForceLetsGoTimerComplete()
        {
            Debug.Log("Force Let's Go");
            // Stops the blink begun at the out-of-time stage before the forced Let's Go event is
            // raised.
            _letsGoButton.StopBlink();
            ForceLetsGo.RaiseAction();
        }

        #endregion
    }
}
