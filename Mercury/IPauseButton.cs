/*
 * Exposes a single parameterless Action event for the pause button press.
 */
using System;

namespace Imagine.Mercury
{
    public interface IPauseButton
    {
        event Action PauseButtonPressed;
    }
}
