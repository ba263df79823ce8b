/*
 * Controls text input for a sprite. It links a press area and a text controller, takes focus, and
 * raises events when input changes, advances or completes and when an on-screen keyboard is shown
 * or hidden.
 */
using System;
using Imagine.Interface.Primitives;
using QuaviTix;

namespace Imagine.Interface.Framework
{
    public interface IKeyboardController : ISpriteController
    {
        event EventHandler<InputArgs> InputComplete;
        event EventHandler<InputArgs> InputChanged;
        event EventHandler<InputArgs> NextInput;
        event EventHandler<EventArgs> OnScreenKeyboardShown;
        event EventHandler<EventArgs> OnScreenKeyboardHidden;
        void SetPressAreaController(ISpriteController pressAreaController);
        void SetTextController(ISpriteController textController);
        void SetFocus(bool hasFocus);
        void Reset(string text);
        /// <summary>
        /// Sets the keyboard type and the starting text before input begins.
        /// </summary>
        void PrepareForKeyboardInput(KeyboardType keyboardType, string startingText);
        bool IsOnScreenKeyboard { get; }
        void Enable();
        void Disable();
    }
}
