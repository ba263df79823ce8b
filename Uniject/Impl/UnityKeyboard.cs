/*
 * Builds typed text into a string buffer from Unity's GUI key events while enabled, and reports
 * edits, completion and moves to the next field through events. Printable characters are appended
 * and raise InputChanged. Backspace and Delete remove the last character. Enter raises
 * InputComplete and Tab raises NextInput. Arrow keys and a few symbol keys raise InputChanged
 * without changing the text. Reset and PrepareForKeyboardInput replace the buffer, and Enable and
 * Disable switch OnGUI on and off.
 */
using System;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityKeyboard : ComponentBase, IKeyboard
    {
        public event EventHandler<QuaviTix.InputArgs> InputComplete;

        public event EventHandler<QuaviTix.InputArgs> InputChanged;

        public event EventHandler<QuaviTix.InputArgs> NextInput;

        private bool _enabled = false;
        /// <summary>
        /// The text typed so far; every event carries its current value.
        /// </summary>
        private string _currentString = string.Empty;
        
        public UnityKeyboard(Imagine.Interface.Primitives.GameObjectBase parent, GameObject gameObject)
            : base(parent)
        {

        }

        public void Reset(string text)
        {
            _currentString = text;
        }

        public void Enable()
        {
            _enabled = true;
        }

        public void Disable()
        {
            _enabled = false;
        }

        public override void OnGUI()
        {
            // While disabled, key events are not consumed and stay available to other GUI code.
            if (!_enabled)
            {
                return;
            }
            Event e = Event.current;

            if (e != null && e.type == EventType.KeyDown && e.isKey && e.character.IsValidUtf16() && !e.alt)
            {
                // A character code 3 with no key code is rewritten to a newline, so it goes to the
                // control-character branch instead of being appended.
                if (e.keyCode == KeyCode.None && e.character == 3)
                {
                    e.character = '\n';
                }

                if (!(e.character == '\0') &&
                    !(e.character == '\t') &&
                    !(e.character == '\n') &&
                    !(e.character == '\b'))
                {
                    _currentString += e.character;

                    // The shift flag comes from the character itself: upper-case letters report
                    // shifted and all other characters do not.
                    bool isShifted = Char.IsUpper(e.character);
                    RaiseChangedEvent(this, new QuaviTix.InputArgs(_currentString, e.character.ToImagineKeyCode(), isShifted));
                }
                else
                {
                    if (_currentString.Length > 0 &&
                        (e.keyCode == KeyCode.Backspace || e.keyCode == KeyCode.Delete))
                    {
                        // Any stray backspace characters are stripped before one character is
                        // removed from the end; Delete also removes from the end, since there is
                        // no cursor.
                        _currentString = _currentString.Replace("\b", string.Empty);
                        _currentString = _currentString.Substring(0, _currentString.Length - 1);

                        RaiseChangedEvent(this, new QuaviTix.InputArgs(_currentString, e.keyCode.ToImagineKeyCode(), false));
                    }
                    else if (e.keyCode == KeyCode.Return || e.keyCode == KeyCode.KeypadEnter)
                    {
                        // KeypadEnter is reported as Return, so listeners need to check only one
                        // key.
                        e.keyCode = KeyCode.Return; // always be KeyCode.Return on output
                        RaiseCompleteEvent(this, new QuaviTix.InputArgs(_currentString, e.keyCode.ToImagineKeyCode(), false));
                    }
                    else if (e.keyCode == KeyCode.Tab)
                    {
                        RaiseNextInputEvent(this, new QuaviTix.InputArgs(_currentString, e.keyCode.ToImagineKeyCode(), false));
                    }
                    else if (e.keyCode == KeyCode.UpArrow || e.keyCode == KeyCode.DownArrow ||
                        e.keyCode == KeyCode.LeftArrow || e.keyCode == KeyCode.RightArrow)
                    {
                        // Arrow keys leave the text unchanged and only report the key.
                        RaiseChangedEvent(this, new QuaviTix.InputArgs(_currentString, e.keyCode.ToImagineKeyCode(), false));
                    }
                    else if (e.keyCode == KeyCode.Less || e.keyCode == KeyCode.Greater ||
                        e.keyCode == KeyCode.Equals || e.keyCode == KeyCode.Dollar)
                    {
                        RaiseChangedEvent(this, new QuaviTix.InputArgs(_currentString, e.keyCode.ToImagineKeyCode(), false));
                    }
                }
                // Every accepted key-down event is consumed, including ones that matched no branch
                // above.
                e.Use();
                
            }
        }

        #region Raise Events
        protected void RaiseChangedEvent(object o, QuaviTix.InputArgs args)
        {
            InputChanged.RaiseEvent(o, args);
        }

        protected void RaiseCompleteEvent(object o, QuaviTix.InputArgs args)
        {
            InputComplete.RaiseEvent(o, args);
        }


        protected void RaiseNextInputEvent(object o, QuaviTix.InputArgs args)
        {
            NextInput.RaiseEvent(o, args);
        }

        #endregion

        public void PrepareForKeyboardInput(QuaviTix.KeyboardType keyboardType, string startingText)
        {
            // Seeds the buffer with startingText, as Reset does.
            _currentString = startingText;
        }
    }
}
