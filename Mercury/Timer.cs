/*
 * A countdown driven from outside: the registered ticker calls Tick with unscaled delta time. The
 * constructor registers the timer with the ticker and with the pauseable manager. When the elapsed
 * time reaches the interval, the callback runs. A one-shot timer then unregisters from the ticker,
 * while a repeating one resets to zero. Pause takes effect only while the timer is pauseable.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    public class Timer : IDisposable, IPauseable, ITimer
    {
        private ITimerTicker _timerTicker;
        private Action _timerCallback;

        private bool _paused;
        private bool _pauseable;
        private bool _repeat;
        private float _timeInterval;

        private float _timer;

        public Timer(ITimerTicker timerTicker, IPauseableManager pauseableManager, Action timerCallback, float timeInterval, bool repeat = false, bool pauseable = true)
        {
            _timerTicker = timerTicker;
            _repeat = repeat;
            _timerCallback = timerCallback;
            _pauseable = pauseable;

            _timeInterval = timeInterval;
            _timerTicker.RegisterTimer(this);
            pauseableManager.Register(this);
        }

        public void SubtractTime(float time)
        {
            // This shortens the interval, not the elapsed time, so it can make the next Tick fire.
            _timeInterval -= time;
        }

        public void Tick(float unscaledDeltaTime) 
        {
            if (!_paused)
            {
                _timer += unscaledDeltaTime;
            }

            // The tolerance counts a near miss as reached: with an interval of 1 and an elapsed
            // time of 0.999995, the callback fires.
            if (_timer > _timeInterval || Math.Abs(_timer - _timeInterval) < .00001f)
            {
                _timerCallback.Invoke();

                if (!_repeat)
                {
                    // Dispose only unregisters from the ticker; the pauseable manager registration
                    // stays.
                    Dispose();
                }
                else
                {
                    // Resetting to zero drops any overshoot past the interval.
                    _timer = 0f;
                }
            }
        }

        public float TimeRemaining()
        {
            return _timeInterval - _timer;
        }

        /// <summary>
        /// Toggling does not clear a pause already in effect; only Unpause does.
        /// </summary>
        public void TogglePauseableState()
        {
            _pauseable = !_pauseable;
        }

        public void Dispose()
        {
            _timerTicker.UnregisterTimer(this);
        }

        public void Pause()
        {
            if (_pauseable)
            {
                _paused = true;
            }
        }

        public void Unpause()
        {
            _paused = false;
        }
    }
}
