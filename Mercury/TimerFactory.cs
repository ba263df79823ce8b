using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// Makes timers driven by the scene's timer ticker and registered with its pauseable manager.
    /// </summary>
    public class TimerFactory : ITimerFactory
    {
        private readonly ITimerTicker _timerTicker;
        private readonly IPauseableManager _pauseableManager;

        public TimerFactory(ITimerTicker timerTicker, IPauseableManager pauseableManager)
        {
            _timerTicker = timerTicker;
            _pauseableManager = pauseableManager;
        }

        public ITimer Create(Action action, float timeInterval, bool repeat = false, bool pauseable = true)
        {
            return new Timer(_timerTicker, _pauseableManager, action, timeInterval, repeat, pauseable);
        }
    }
}
