/*
 * Pauseable, disposable timer that is ticked externally with unscaled delta time and can have time
 * subtracted.
 */
using System;

namespace Imagine.Mercury
{
    public interface ITimer : IDisposable, IPauseable
    {
        void SubtractTime(float time);
        void TogglePauseableState();
        void Tick(float unscaledDeltaTime);
        float TimeRemaining();
    }
}
