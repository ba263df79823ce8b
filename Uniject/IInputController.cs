using System;
using Imagine.Interface.Manager;

namespace Uniject
{
    /// <summary>
    /// Pointer, touch and mouse-wheel input as events, and the protected key combinations.
    /// </summary>
    public interface IInputController
    {
        event EventHandler<InputControllerEventArgs> InputBegan;
        event EventHandler<InputControllerEventArgs> InputMoved;
        event EventHandler<InputControllerEventArgs> InputEnded;
        event EventHandler<ProtectedKeysEventArgs> ProtectedKeys;
        event EventHandler<MouseWheelEventArgs> MouseWheelMoved;

        /// <summary>
        /// Where the pointer or touch was last seen.
        /// </summary>
        QuaviTix.Point InputPoint { get; }

        /// <summary>
        /// Forgets any input in progress.
        /// </summary>
        void ResetInput();
    }
}
