/*
 * Extends the default reward game timer with two ride-button timers, created in the constructor
 * with 40 and 50 second durations. When the first fires with no ride playing, the play button
 * blinks and the booster messages say ride time is running out; when the second fires, the play
 * button is disabled. Pause and Unpause forward to both extra timers after the base timers. The
 * base warning and out-of-time handlers show booster prompts only when no ride is playing, but
 * they raise their events every time.
 */
using Imagine.Interface.Framework;

namespace Imagine.Mercury
{ 
    public class MazelCoasterRewardGameTimer : DefaultRewardGameTimer
    {
        const float WARN_RIDE_COASTER_BUTTON_SECONDS = 40f;
        const float LOCK_RIDE_COASTER_BUTTON_SECONDS = 50f;
        
        ITrackManager _trackManager;
        INavMenuControl _playButton;
        ITimer _warnRideCoasterButtonTimer;
        ITimer _lockRideCoasterButtonTimer;

        public MazelCoasterRewardGameTimer
        (
            ITimerFactory timerFactory,
            BoosterMessages boosterMessages,
            [Zenject.InjectAttribute("LetsGo")]INavMenuControl letsGoButton,
            IPauseableManager pauseableManager,
            ITrackManager trackManager,
            [Zenject.InjectAttribute("Play")]INavMenuControl playButton
        ) : base(timerFactory, boosterMessages, letsGoButton, pauseableManager)
        {
            _trackManager = trackManager;

            _playButton = playButton;

            _warnRideCoasterButtonTimer = _timerFactory.Create(WarnRideCoasterButtonTimerComplete, WARN_RIDE_COASTER_BUTTON_SECONDS, false, true);
            _lockRideCoasterButtonTimer = _timerFactory.Create(LockRideCoasterButtonTimerComplete, LOCK_RIDE_COASTER_BUTTON_SECONDS, false, true);
        }

        public override void Pause()
        {       
            base.Pause();

            _warnRideCoasterButtonTimer.Pause();
            _lockRideCoasterButtonTimer.Pause();
        }

        public override void Unpause()
        {
            base.Unpause();

            _warnRideCoasterButtonTimer.Unpause();
            _lockRideCoasterButtonTimer.Unpause();
        }

        private void WarnRideCoasterButtonTimerComplete()
        {
            if (_trackManager.IsPlaying)
                return;

            _playButton.Blink();

            ((MazelCoasterBoosterMessages)_boosterMessages).TimeToRideExpiring();
        }

        private void LockRideCoasterButtonTimerComplete()
        {
            if (_trackManager.IsPlaying)
                return;

            _playButton.DisableControl(true, true);
        }


        protected override void WarningTimerComplete()
        {
            if (!_trackManager.IsPlaying)
                _boosterMessages.TimeToGo();

            RaiseWarning();
        }

        protected override void OutOfTimeTimerComplete()
        {
            // Out-of-time is raised before the prompt, whereas the warning handler shows its
            // prompt before raising.
            RaiseOutOfTime();

            if (!_trackManager.IsPlaying)
                _boosterMessages.ClickLetsGo();
        }
    }
}
