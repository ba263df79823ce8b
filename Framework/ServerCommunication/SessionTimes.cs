/*
 * Tracks session and activity elapsed time net of pauses, and uses the session's prescribed time
 * to decide whether another activity may start or the current one must be ended. Session start,
 * prescribed time and total session pause are static, so every instance shares them. Activity
 * start, activity pause total and the current pause timestamp belong to each instance.
 * Pause-manager events mark when a pause began and, on resume, add its length to both totals; a
 * pause still in progress is subtracted live. Callers bracket work with
 * SessionStarted/SessionEnded and ActivityStarted/ActivityEnded.
 */
using System;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Zenject;

namespace Imagine.Framework.ServerCommunication
{
    public class SessionTimes : IDisposable, ISessionTimes
    {
        public const int WindowInSecondsToStartNextActivity = 60;
        public const int WindowInSecondsToForcefullyEndCurrentActivity = 180;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// TimeSpan.MaxValue means no prescribed time has been set; SessionEnded restores it.
        /// </summary>
        private static TimeSpan _sessionPrescribedTime = TimeSpan.MaxValue;
        private static DateTime _sessionStartTime = default(DateTime);
        private DateTime _activityStartTime = default(DateTime);
        private TimeSpan _totalActivityPausedTime = TimeSpan.Zero;
        private static TimeSpan _totalSessionPausedTime = TimeSpan.Zero;
        private DateTime _pausedAt = default(DateTime);
        private IPauseManager _pauseManager;
        private readonly ILogger _logger;

        public SessionTimes(IDateTime dateTime, IPauseManager pauseManager, ILogger logger)
        {
            _dateTime = dateTime;
            _pauseManager = pauseManager;
            _logger = logger;
            _pauseManager.Paused += PauseManagerOnPaused;
            _pauseManager.Resumed += PauseManagerOnResumed;
        }

        public TimeSpan SessionPrescribedTime
        {
            get { return _sessionPrescribedTime; }
            set { _sessionPrescribedTime = value; }
        }

        public TimeSpan SessionElapsedTime
        {
            get
            {
                var zero = TimeSpan.Zero;
                // The result is now minus start, minus recorded and ongoing pauses, clamped at
                // zero. For example, a start at 10:00 with 2 minutes paused and now at 10:15 gives
                // 13 minutes.
                return TimeSpan.FromTicks(Math.Max(
                    zero.Ticks,
                    (_dateTime.Now - _sessionStartTime - _totalSessionPausedTime - GetCurrentPauseTime()).Ticks));
            }
        }

        public TimeSpan ActivityElapsedTime
        {
            get
            {
                // default(DateTime) means no activity is running, and the elapsed time is then
                // zero.
                if (_activityStartTime != default(DateTime))
                {
                    TimeSpan timeSpanElapsed;
                    var zero = TimeSpan.Zero;
                    timeSpanElapsed = TimeSpan.FromTicks(System.Math.Max(
                        zero.Ticks,
                        (_dateTime.Now - _activityStartTime - _totalActivityPausedTime - GetCurrentPauseTime()).Ticks));
                    
                    // Going over 30 minutes only logs a warning with the inputs; the value is
                    // still returned.
                    if (timeSpanElapsed.TotalMinutes > 30)
                    {
                        _logger.WarnFormat("ActivityElapsedTime is longer than it should be ({0}). DateTime.Now: {1}, ActivityStartTime: {2}, TotalActivityPauseTime: {3}, CurrentPauseTime: {4}",
                            timeSpanElapsed, _dateTime.Now, _activityStartTime, _totalActivityPausedTime, GetCurrentPauseTime()
                        );
                    }
                    return timeSpanElapsed;
                }

                return TimeSpan.FromTicks(0);
            }
        }

        public bool ShouldStartNextActivity
        {
            // True while at least 60 seconds of prescribed time remain. Prescribed 1200 s with
            // 1150 s elapsed leaves 50, so the result is false. With the unset MaxValue it stays
            // true.
            get { return (SessionPrescribedTime.TotalSeconds - SessionElapsedTime.TotalSeconds) >= WindowInSecondsToStartNextActivity; }
        }

        public bool ShouldForcefullyEndCurrentActivity
        {
            // True once elapsed time exceeds the prescribed time by more than 180 seconds; a
            // prescribed 1200 s needs elapsed above 1380 s.
            get { return SessionElapsedTime.TotalSeconds > (SessionPrescribedTime.TotalSeconds + WindowInSecondsToForcefullyEndCurrentActivity); }
        }

        private void PauseManagerOnPaused(object sender, EventArgs eventArgs)
        {
            // A second Paused before Resumed moves the start of the pause to the later time.
            _pausedAt = _dateTime.Now;
        }

        private void PauseManagerOnResumed(object sender, EventArgs eventArgs)
        {
            // The pause is measured before _pausedAt is cleared; clearing it afterwards stops
            // GetCurrentPauseTime from counting this pause again.
            var timeSpan = GetCurrentPauseTime();
            _totalActivityPausedTime += timeSpan;
            _totalSessionPausedTime += timeSpan;
            _pausedAt = default(DateTime);
        }

        private TimeSpan GetCurrentPauseTime()
        {
            if (_pausedAt == default(DateTime))
            {
                return TimeSpan.Zero;
            }

            TimeSpan currentPauseTime = _dateTime.Now - _pausedAt;
            return currentPauseTime;
        }

        public void SessionStarted()
        {
            _sessionStartTime = _dateTime.Now;
            _totalSessionPausedTime = TimeSpan.Zero;
        }

        public void SessionEnded()
        {
            _sessionStartTime = default(DateTime);
            _totalSessionPausedTime = TimeSpan.Zero;
            _sessionPrescribedTime = TimeSpan.MaxValue;
        }
        public void ActivityStarted()
        {
            _activityStartTime = _dateTime.Now;
            _totalActivityPausedTime = TimeSpan.Zero;
        }

        public void ActivityEnded()
        {
            _activityStartTime = default(DateTime);
            _totalActivityPausedTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Adds only to the activity total; session elapsed time is unaffected.
        /// </summary>
        public void AddPauseTime(TimeSpan timespan)
        {
            _totalActivityPausedTime = _totalActivityPausedTime + timespan;
        }

        public void Dispose()
        {
            // Unsubscribes once; later calls find the manager null and do nothing.
            if (_pauseManager != null)
            {
                _pauseManager.Paused -= PauseManagerOnPaused;
                _pauseManager.Resumed -= PauseManagerOnResumed;
                _pauseManager = null;
            }
        }
    }
}
