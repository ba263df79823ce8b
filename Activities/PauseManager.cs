/*
 * Tracks a set of pausable items, pauses or resumes them together and records the paused state.
 * Pause works as a toggle: when already paused it calls Resume, which resumes every registered
 * item, clears the flag and raises Resumed. Add and Remove change the set between calls, and
 * Dispose empties it.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;

namespace Imagine.Activities
{
    public class PauseManager : IPauseManager
    {
        private readonly ILogger _logger;

        /// <summary>
        /// A hash set, so an item added twice is held once and gets one Pause or Resume call each
        /// time.
        /// </summary>
        protected readonly HashSet<IPausable> _pausables;
        protected bool _isPaused;

        public PauseManager(ILogger logger)
        {
            _logger = logger;
            _pausables = new HashSet<IPausable>();
        }

        public event EventHandler Paused;
        public event EventHandler Resumed;

        public bool IsPaused
        {
            get { return _isPaused; }
        }

        public void Add(IPausable pausable)
        {
            _pausables.Add(pausable);
        }

        public void Remove(IPausable pausable)
        {
            _pausables.Remove(pausable);
        }

        public void Pause()
        {
            // Raised before the state check, so it also fires when this call ends up resuming
            // instead of pausing.
            Paused.RaiseEvent(this, EventArgs.Empty);
            if (_isPaused)
            {
                _logger.Info("PauseManager: Resuming (Pause Toggle)");
                Resume();
                _isPaused = false;
            }
            else
            {
                _logger.Info("PauseManager: Pausing");
                _isPaused = true;
                foreach (IPausable item in _pausables)
                {
                    item.Pause();
                }
            }
        }

        public void Resume()
        {
            _logger.Info("PauseManager: Resuming");
            foreach (IPausable item in _pausables)
            {
                item.Resume();
            }
            _isPaused = false;
            Resumed.RaiseEvent(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            _pausables.Clear();
        }
    }
}
