/*
 * Measures time since start for a pausable object and can fire a handler once, or repeatedly, on a
 * millisecond interval. The timer registers itself with the PauseManager on construction and
 * reacts through its explicit IPausable hooks. OnStart records the start time and, only when a
 * handler is already attached, registers a per-frame action with the StateManager that compares
 * the clock with NextFire. Pausing snapshots the elapsed time, and resuming shifts the start time
 * and NextFire forward by the paused span, so elapsed time excludes pauses. Dispose unregisters
 * the frame action and removes the timer from the PauseManager.
 */
using System;
using Imagine.Activities.Framework;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Event;
using Uniject;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;

namespace Imagine.Activities
{
    public class ActivityTimer : IDisposable, IPausable, IActivityTimer
    {
        /// <summary>
        /// Must be assigned before OnStart runs; attaching a handler later never starts the
        /// interval checks.
        /// </summary>
        public event ActivityTimerEventHandler ActivityTimerEventHandler;  
        
        private readonly IDateTime _dateTime;
        private readonly StateManager _stateManager;
        private readonly PauseManager _pauseManager;

        /// <summary>
        /// Absolute clock time at which the handler is next due; OnStart, Restart, the frame action
        /// and OnResume all move it.
        /// </summary>
        public DateTime NextFire { get; set; }
        public int Interval { get; set; }
        public bool Repeats { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// While playing, elapsed time is the current clock minus this value.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Elapsed time captured at pause, returned while the timer is not playing.
        /// </summary>
        private TimeSpan _elapsedMsAtPause;
        int IPausable.PauseCount { get; set; }
        bool IPausable.HasStartBeenCalled { get; set; }
        bool IPausable.HasOnStartedBeenCalled { get; set; }
        /// <summary>
        /// Pauses nest: the timer counts as paused while the counter is above zero.
        /// </summary>
        bool IPausable.IsPaused { get { return ((IPausable)this).PauseCount > 0; } }

        /// <summary>
        /// Kept so the same delegate instance can later be unregistered from the StateManager.
        /// </summary>
        private Action _OnRenderFrame;

        /// <summary>
        /// Timer that keeps track of ms since Start was called and optionally calls 
        /// an event on a particular interval.
        /// After an ActivityTimer is created Start needs to be called before it will operate.
        /// </summary>
        public ActivityTimer(IDateTime dateTime, StateManager stateManager, PauseManager pauseManager)
        {
            _dateTime = dateTime;
            _stateManager = stateManager;
            _pauseManager = pauseManager;

            _OnRenderFrame = null;

            _elapsedMsAtPause = new TimeSpan(0);
            // Registration happens at construction, so every timer must be disposed to leave the
            // PauseManager.
            _pauseManager.Add(this);
        }

        /// <param name="interval">Amount of time in milliseconds between events.</param>
        /// <param name="activityTimerEventHandler"> 
        /// Type of function that will be called when the time interval is met.
        /// </param>
        /// <param name="repeats">
        /// Starts over if true.
        /// </param>
        public ActivityTimer(IDateTime dateTime, StateManager stateManager, int interval, ActivityTimerEventHandler activityTimerEventHandler, bool repeats, PauseManager pauseManager)
            : this(dateTime, stateManager, pauseManager)
        {
            _stateManager = stateManager;

            Interval = interval;
            ActivityTimerEventHandler = activityTimerEventHandler;
            Repeats = repeats;
        }

        /// <summary>
        /// The frame action is created only when a handler exists at this moment; otherwise the
        /// timer only measures elapsed time.
        /// </summary>
        void IPausable.OnStart()
        {
            _startTime = _dateTime.Now;

            if (ActivityTimerEventHandler != null)
            {
                NextFire = _startTime.AddMilliseconds(Interval);
                _OnRenderFrame = () =>
                {
                    // Paused or unstarted frames are skipped, and OnResume shifts NextFire to
                    // cover the gap.
                    if (IsPlaying)
                    {
                        if (_dateTime.Now >= NextFire)
                        {
                            // Checked again because Dispose can clear the handler while the action
                            // is still registered.
                            if (ActivityTimerEventHandler != null)
                            {
                                ActivityTimerEventHandler(this, new ActivityTimerEventArgs(this));
                            }

                            if (Repeats)
                            {
                                // If NextFire is already in the future, it was moved during the
                                // handler and gets one more interval from there. Otherwise the
                                // next fire is measured from now, so late frames never cause
                                // catch-up bursts: with an interval of 100, NextFire at 1000 and a
                                // frame at 1030, the next fire is 1130.
                                if (_dateTime.Now < NextFire)
                                {
                                    NextFire = NextFire.AddMilliseconds(Interval);
                                }
                                else
                                {
                                    NextFire = _dateTime.Now.AddMilliseconds(Interval);
                                }
                            }
                            else
                            {
                                // A one-shot timer removes its own frame action after the first
                                // fire.
                                _stateManager.UnRegisterAction(_OnRenderFrame);
                            }
                        }
                    }
                };
                _stateManager.RegisterAction(_OnRenderFrame);
            }
        }

        /// <summary>
        /// Starts the timer if it is not already.
        /// </summary>
        /// <returns>Success</returns>
        public bool Start()
        {
            return this._internal_Start();
        }

        /// <summary>
        /// Restarts the timer from 0 seconds.
        /// </summary>
        public void Restart()
        {
            // Does nothing before OnStart has run, because there is no start time to reset yet.
            if (((IPausable)this).HasOnStartedBeenCalled)
            {
                _startTime = _dateTime.Now;

                NextFire = _startTime.AddMilliseconds(Interval);

                if (((IPausable)this).IsPaused)
                {
                    // While paused, the snapshot is reset so ElapsedMsSinceStart reads zero until
                    // the timer resumes.
                    _elapsedMsAtPause = new TimeSpan(0);
                }
            }
        }

        /// <summary>
        /// Gets the elapsed time since the timer was started.
        /// </summary>
        public TimeSpan ElapsedMsSinceStart
        {
            get
            {
                if (IsPlaying)
                {
                    return _dateTime.Now - _startTime;
                }
                else
                {
                    return _elapsedMsAtPause;
                }
            }
        }

        /// <summary>
        /// Shared by OnStop and Dispose; it clears the pause snapshot and stops the per-frame
        /// checks.
        /// </summary>
        private void Deinitialize()
        {
            _elapsedMsAtPause = new TimeSpan(0);
            if (_OnRenderFrame != null && _stateManager != null)
            {
                _stateManager.UnRegisterAction(_OnRenderFrame);
            }
        }

        /// <summary>
        /// Returns a wait event that delays a coroutine by the specified number of milliseconds.
        /// </summary>
        public static WaitEvent DelayMs(IActivityTimerFactory activityTimerFactory, int milliseconds)
        {
            // The final argument is passed as true to TimerWaitEvent.
            return new TimerWaitEvent(activityTimerFactory, milliseconds, true);
        }

        public bool IsPlaying
        {
            get { return ((IPausable)this).HasStartBeenCalled && !((IPausable)this).IsPaused; }
        }

        void IPausable.OnStop()
        {
            Deinitialize();
        }

        public void Dispose()
        {
            Deinitialize();
            ActivityTimerEventHandler = null;
            _OnRenderFrame = null;
            _pauseManager.Remove(this);
        }

        void IPausable.OnPause()
        {
            // Stores the current reading so ElapsedMsSinceStart stays frozen while paused.
            _elapsedMsAtPause = ElapsedMsSinceStart;
        }

        void IPausable.OnResume()
        {
            // When called after the pause count has returned to zero, this is the paused span. For
            // example: start at 0, paused at 500, resumed at 800 gives 300, so the start moves to
            // 300 and NextFire moves 300 later.
            var msSincePause = ElapsedMsSinceStart - _elapsedMsAtPause;

            _startTime = _startTime + msSincePause;
            NextFire = NextFire + msSincePause;
        }
    }
}
