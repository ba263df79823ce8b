/*
 * Turns Unity GUI key events into KeyDown and KeyUp events while enabled, each carrying the typed
 * character and a mapped key code. OnGUI filters events down to the six arrow, space and return
 * keys plus letters. On key-up, where Unity gives no character, it rebuilds the letter from the
 * key code. For letters the key code comes from the character, and for other keys from the Unity
 * key code. Enable and Disable only toggle a flag checked at the start of each OnGUI pass.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Primitives;
using UnityEngine;
using KeyCode = UnityEngine.KeyCode;

namespace Uniject.Impl
{
    public class UnityGameKeyboard : ComponentBase, IGameKeyboard
    {
        /// <summary>
        /// False at construction, so no events are raised until Enable is called.
        /// </summary>
        private bool _enabled;
        public event EventHandler<InputArgs> KeyUp;
        public event EventHandler<InputArgs> KeyDown;

        private readonly List<KeyCode> _allowedKeys = new List<KeyCode>()
        {
            KeyCode.UpArrow,
            KeyCode.DownArrow,
            KeyCode.RightArrow,
            KeyCode.LeftArrow,
            KeyCode.Space,
            KeyCode.Return
        };

        public UnityGameKeyboard(GameObjectBase parent, GameObject gameObject) : base(parent)
        {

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
            if (!_enabled) return;

            Event ev = Event.current;
            if (ev != null)
            {
                // Letter releases are let through by key code, since their event character is
                // empty and Char.IsLetter alone would reject them.
                bool letterKeyUp = ev.type == EventType.KeyUp && ev.keyCode >= KeyCode.A && ev.keyCode <= KeyCode.Z;
                if (ev.isKey && (_allowedKeys.Contains(ev.keyCode) || Char.IsLetter(ev.character) || letterKeyUp))
                {
                    var c = ev.character;
                    // Key-up events carry no character, so the letter is taken from the key code.
                    if (letterKeyUp && c == '\0')
                    {
                        // E.g. KeyCode.D is three past A, giving 'd'; shift or caps lock, but not
                        // both, makes it 'D'.
                        c = (char)('a' + (ev.keyCode - KeyCode.A));
                        if (ev.shift ^ ev.capsLock) c = Char.ToUpperInvariant(c);
                    }
                    QuaviTix.KeyCode keyCode = 0;
                    if (Char.IsLetter(c))
                    {
                        // Letters map from the character, so case can carry into the mapped key
                        // code.
                        keyCode = c.ToImagineKeyCode();
                    }
                    else
                    {
                        keyCode = ev.keyCode.ToImagineKeyCode();
                    }

                    switch (ev.type)
                    {
                        case EventType.KeyDown:
                            // c + string.Empty makes a one-character string, even for keys such as
                            // the arrows whose character is empty.
                            RaiseKeyDownEvent(this, new InputArgs(c + string.Empty, keyCode, false));
                            break;
                        case EventType.KeyUp:
                            RaiseKeyUpEvent(this, new InputArgs(c + string.Empty, keyCode, false));
                            break;
                    }
                }
            }
        }

        protected void RaiseKeyUpEvent(object o, InputArgs args)
        {
            KeyUp.RaiseEvent(o, args);
        }

        protected void RaiseKeyDownEvent(object o, InputArgs args)
        {
            KeyDown.RaiseEvent(o, args);
        }
    }
}
