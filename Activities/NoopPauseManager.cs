/*
 * Implements the pause manager contract with members that do nothing: Pause and Resume change no
 * state, Add and Remove keep no items, and neither event is raised.
 */
using System;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;

namespace Imagine.Activities
{
    public class NoopPauseManager : IPauseManager
    {
        public event EventHandler Paused;

        public event EventHandler Resumed;

        public void Dispose()
        {
        }

        /// <summary>
        /// Never assigned here, so it always reads false.
        /// </summary>
        public bool IsPaused { get; private set; }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void Add(IPausable pausable)
        {
        }

        public void Remove(IPausable pausable)
        {
        }
    }
}
