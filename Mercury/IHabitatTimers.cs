/*
 * Exposes three parameterless Action events for habitat timing, plus Pause and Unpause controls.
 */
using System;

namespace Imagine.Mercury
{
    public interface IHabitatTimers
    {
        event Action OutOfTime;

        event Action ForceLetsGo;

        event Action Lock;

        void Pause();

        void Unpause();
    }
}
