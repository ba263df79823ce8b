/*
 * Holds pausables that callers add and remove, pauses and resumes, and raises Paused and Resumed
 * events.
 */
using System;
using Imagine.Interface.Framework;

namespace Imagine.Interface.Manager
{
    public interface IPauseManager
    {
        event EventHandler Paused;
        event EventHandler Resumed;
        void Add(IPausable pausable);
        void Pause();
        void Resume();
        void Remove(IPausable pausable);
    }
}
