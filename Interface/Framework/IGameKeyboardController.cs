/*
 * Raises key up and key down events, switched on and off with Enable and Disable.
 */
using System;
using QuaviTix;

namespace Imagine.Interface.Framework
{
    public interface IGameKeyboardController
    {
        event EventHandler<InputArgs> KeyUp;
        event EventHandler<InputArgs> KeyDown;
        void Enable();
        void Disable();
    }
}
