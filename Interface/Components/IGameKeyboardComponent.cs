/*
 * Keyboard component contract: raises KeyDown and KeyUp with InputArgs, and can be disabled or
 * enabled.
 */
using System;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IGameKeyboardComponent
    {
        event EventHandler<InputArgs> KeyDown;
        event EventHandler<InputArgs> KeyUp;
        void Disable();
        void Enable();
    }
}
