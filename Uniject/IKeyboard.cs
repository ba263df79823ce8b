using System;

namespace Uniject
{
    /// <summary>
    /// Typed text input: InputChanged for edits, InputComplete when the text is submitted and
    /// NextInput to move to the next field.
    /// </summary>
    public interface IKeyboard
    {
        event EventHandler<QuaviTix.InputArgs> InputComplete;
        event EventHandler<QuaviTix.InputArgs> InputChanged;
        event EventHandler<QuaviTix.InputArgs> NextInput;

        /// <summary>
        /// Replaces the text typed so far.
        /// </summary>
        void Reset(string text);

        void Enable();
        void Disable();

        void PrepareForKeyboardInput(QuaviTix.KeyboardType keyboardType, string startingText);
    }
}
