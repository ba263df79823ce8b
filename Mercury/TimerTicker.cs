/*
 * Advances each registered timer every frame by unscaled delta time, so timers keep running when
 * Time.timeScale changes. Unregistering a timer that isn't in the list leaves the count unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
    public class TimerTicker : MonoBehaviour, ITimerTicker
    {
        private List<ITimer> _timers = new List<ITimer>();
        private int _timersCount;

        public void Update()
        {
            if (_timersCount < 1) return;

            for (var i = 0; i < _timersCount; i++)
            {
                _timers[i].Tick(Time.unscaledDeltaTime);
            }
        }

        public void RegisterTimer(ITimer timer)
        {
            _timers.Add(timer);
            _timersCount++;
        }

        public void UnregisterTimer(ITimer timer)
        {
            if (_timers.Remove(timer)) _timersCount--;
        }
    }
}
