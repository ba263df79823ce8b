/*
 * Exposes parameterless Action events for the play and stop button presses.
 */
using System;

namespace Imagine.Mercury
{
    public interface IPlayTrigger
    {
        event Action PlayButtonPressed;

        event Action StopButtonPressed;
    }
}
