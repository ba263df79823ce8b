/*
 * Event data that carries the current input text, the last key pressed and the caps-lock state.
 */
using System;

namespace QuaviTix
{
    public class InputArgs : EventArgs
    {
        public string InputText { get; private set; }
        public KeyCode LastInput { get; private set; }
        public bool IsCapsLockOn { get; private set; }

        public InputArgs(string input, KeyCode lastInput, bool isCapsLockOn = false)
        {
            InputText = input;
            LastInput = lastInput;
            IsCapsLockOn = isCapsLockOn;
        }

        public char LastInputChar
        {
            // Last character of InputText, e.g. 'c' for "abc", or char 0 when the text is empty.
            get { return InputText != string.Empty ? InputText[InputText.Length-1] : (char)0; }
        }
    }
}
