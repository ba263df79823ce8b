/*
 * Tracks session and activity timing: callers mark session and activity start and end, add paused
 * spans and set the prescribed session length. They then read elapsed times and whether to start
 * or end activities.
 */
using System;

namespace Imagine.Interface.Framework
{
    public interface ISessionTimes
    {
        TimeSpan SessionPrescribedTime { get; set; }
        TimeSpan SessionElapsedTime { get; }
        TimeSpan ActivityElapsedTime { get; }
        bool ShouldStartNextActivity { get; }
        bool ShouldForcefullyEndCurrentActivity { get; }
        void SessionStarted();
        void SessionEnded();
        void ActivityStarted();
        void ActivityEnded();
        void AddPauseTime(TimeSpan timespan);
    }
}
