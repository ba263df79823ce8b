/*
 * Flashes a set of highlightable items in unison. One timer toggles every registered item between
 * highlighted and unhighlighted once per FLASH_INTERVAL_MS, so a full on/off cycle takes 600 ms.
 * StartFlashing registers an item and starts the timer. StopFlashing unregisters it and stops the
 * timer once the set is empty. _allHighlighted records the phase the whole set is in, so items
 * added later join that phase.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;

namespace Imagine.Activities.Sprites
{
    public class FlashManager : IDisposable
    {
        public const int FLASH_INTERVAL_MS = 300;
        /// <summary>
        /// A set, so adding an item that is already flashing does not add it twice.
        /// </summary>
        private readonly HashSet<IHighlightable> _flashingHighlightables;
        private IActivityTimer _timer;
        private bool _allHighlighted;

        public FlashManager(IActivityTimerFactory activityTimerFactory)
        {
            _flashingHighlightables = new HashSet<IHighlightable>();
            _timer = activityTimerFactory.Create(FLASH_INTERVAL_MS, OnActivityTimerHandler, true);
            _allHighlighted = false;
        }

        public void StartFlashing(IHighlightable highlightable)
        {
            _flashingHighlightables.Add(highlightable);
            // A new item is lit at once if the set is in its highlighted phase, or if it is the
            // only item, so that it matches the others. Otherwise the next tick's HighlightAll
            // lights it.
            if (_allHighlighted || _flashingHighlightables.Count == 1)
            {
                highlightable.Highlight();
                _allHighlighted = true;
            }
            _timer.Start();
        }

        public void StopFlashing(IHighlightable highlightable)
        {
            // The item is unhighlighted before removal so it is not left lit by the last phase.
            highlightable.Unhighlight();
            _flashingHighlightables.Remove(highlightable);
            if (_flashingHighlightables.Count == 0)
            {
                _timer.Stop();
            }
        }

        private void HighlightAll()
        {
            foreach (var highlightable in _flashingHighlightables)
            {
                highlightable.Highlight();
            }
            _allHighlighted = true;
        }

        private void UnhighlightAll()
        {
            foreach (var highlightable in _flashingHighlightables)
            {
                highlightable.Unhighlight();
            }
            _allHighlighted = false;
        }

        private void OnActivityTimerHandler(object sender, ActivityTimerEventArgs e)
        {
            if (_allHighlighted)
            {
                UnhighlightAll();
            }
            else
            {
                HighlightAll();
            }
        }

        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
            // Items are dropped without being unhighlighted.
            _flashingHighlightables.Clear();
        }
    }
}
