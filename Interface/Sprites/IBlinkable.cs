/*
 * Blink state flags, the Action<bool> used for blinking, and blink-manager registration.
 */
using System;

namespace Imagine.Interface.Sprites
{
    public interface IBlinkable
    {
        Action<bool> BlinkAction { get; set; }
        bool IsBlinking { get; set; }
        bool IsOnBlink { get; set; }
        void AddToBlinkManager();
        void RemoveFromBlinkManager();
    }
}
