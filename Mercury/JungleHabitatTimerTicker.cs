/*
 * Ticks every registered timer once per Update with Unity's unscaled frame delta, so ticking does
 * not depend on Time.timeScale. A MonoBehaviour hook supplies the Update calls; the other hook
 * callbacks and Dispose do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
    public class JungleHabitatTimerTicker : IDisposable, IMonoBehaviourHookReceiver, ITimerTicker
    {
        /// <summary>
        /// Mirrors the list count; Unregister decrements only when Remove succeeded, which keeps
        /// the two equal.
        /// </summary>
        private int _timersCount = 0;
        private List<ITimer> _timers = new List<ITimer>();
        
        public void RegisterTimer(ITimer timer)
        {
            _timers.Add(timer);
            ++_timersCount;
        }

        public void UnregisterTimer(ITimer timer)
        {
            if (_timers.Remove(timer))
            {
                --_timersCount;
            }
        }
        
        public void Dispose()
        {
        }

        public void Update()
        {
            // With no timers registered, the frame is skipped before the loop.
            if (_timersCount < 1)
            {
                return;
            }

            for (int i = 0; i < _timersCount; ++i)
            {
                _timers[i].Tick(Time.unscaledDeltaTime);
            }
        }

        public void OnClick() {}
        public void OnPress() {}
        public void OnRelease() {}
        public void OnMouseDrag() {}
        public void OnTriggerEnter(Collider other) {}
        public void OnTriggerExit(Collider other) {}
        public void OnTriggerStay(Collider other) {}
        public void OnCollisionEnter(Collision collision) {}
        public void OnCollisionExit(Collision collision) {}
        public void OnCollisionStay(Collision collision) {}
        public void OnDrawGizmosSelected() {}
    }
}
