/*
 * Raises press-began, press-moved, press-ended and double-tap events with press data, and tests
 * whether a given sprite is under the input.
 */
using System;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Manager
{
    public interface IInputManager
    {
        event EventHandler<PressEventArgs> DoubleTapped;
        event EventHandler<PressEventArgs> PressBegan;
        event EventHandler<PressEventArgs> PressEnded;
        event EventHandler<PressEventArgs> PressMoved;
        bool IsSpriteUnderInput(ISprite sprite);
    }
}
