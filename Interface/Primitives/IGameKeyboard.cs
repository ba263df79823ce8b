/*
 * Keyboard with key up and key down events and switches to enable and disable it.
 */
using QuaviTix;
using System;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IGameKeyboard
    {
        event EventHandler<InputArgs> KeyUp;
        event EventHandler<InputArgs> KeyDown;
        void Enable();
        void Disable();
    }
}
