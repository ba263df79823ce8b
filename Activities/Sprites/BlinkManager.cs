using System;
using System.Collections.Generic;
using Imagine.Interface.Factory;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;

namespace Imagine.Activities.Sprites
{
    /// <summary>
    /// A component that allows items to blink on a timer.
    /// </summary>
    public class BlinkManager : IDisposable, IBlinkManager
    {
        /// <summary>
        /// Timer interval passed to the factory; one tick toggles the on and off state.
        /// </summary>
        private const int BlinkInterval = 300;

        private readonly List<IBlinkable> _blinkingItems;
        private IActivityTimer _timer;
        private bool _blinkState;

        /// <summary>
        /// Constructor for the blink manager.
        /// </summary>
        /// <param name="activityTimerFactory">A factory to create a new timer.</param>
        public BlinkManager(IActivityTimerFactory activityTimerFactory)
        {
            // The timer is created once and reused across start and stop cycles until Dispose.
            _timer = activityTimerFactory.Create(BlinkInterval, OnTimerTick, true);
            _blinkingItems = new List<IBlinkable>();
        }

        /// <summary>
        /// Start blinking the item
        /// </summary>
        /// <param name="blinkable">The item to start blinking</param>
        public void StartBlinking(IBlinkable blinkable)
        {
            // Adding the same item twice keeps one entry, so one StopBlinking call fully removes
            // it.
            if (!_blinkingItems.Contains(blinkable))
            {
                _blinkingItems.Add(blinkable);
            }

            // A new item joins in phase. It is turned on when the group is currently on, or when
            // it is the only item, which restarts the cycle in the on state.
            if (_blinkState || _blinkingItems.Count == 1)
            {
                _blinkState = true;
                blinkable.SetBlinkOn();
            }

            _timer.Start();
        }

        /// <summary>
        /// Stop blinking the item
        /// </summary>
        /// <param name="blinkable">The item to stop blinking</param>
        public void StopBlinking(IBlinkable blinkable)
        {
            // The item is always forced off, even when it was not in the list.
            _blinkingItems.Remove(blinkable);
            blinkable.SetBlinkOff();
            // The timer stops only when the last item is removed, leaving _blinkState as it was.
            if (_blinkingItems.Count == 0)
            {
                _timer.Stop();
            }
        }

        /// <summary>
        /// Toggles the shared state and applies it, so every blinking item shows the same phase.
        /// </summary>
        private void OnTimerTick(object sender, ActivityTimerEventArgs e)
        {
            _blinkState = !_blinkState;
            foreach (var item in _blinkingItems)
            {
                item.SetBlinkState(_blinkState);
            }
        }

        /// <summary>
        /// Releases all managed resources.
        /// </summary>
        public void Dispose()
        {
            _blinkingItems.Clear();
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }
    }
}
