// Stand-in for the game engine's immediate-mode GUI Event: headless, written from the callers.
// The engine's OnGUI runs once a frame here, so Event.current is one event a frame made from that frame's
// input: a key pressed this frame (KeyDown, with the first character typed this frame), else a key released
// (KeyUp), else a repaint.
using System;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Used = 12
    }

    public sealed class Event
    {
        private static readonly KeyCode[] AllKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

        private static Event s_current;
        private static int s_frame = -1;
        private static bool s_capsLock;

        public EventType type { get; set; }

        public KeyCode keyCode { get; set; }

        public char character { get; set; }

        public bool alt { get; set; }

        public bool shift { get; set; }

        public bool capsLock { get; set; }

        public bool isKey
        {
            get { return type == EventType.KeyDown || type == EventType.KeyUp; }
        }

        public void Use()
        {
            type = EventType.Used;
        }

        public static Event current
        {
            get
            {
                if (s_current == null || s_frame != Time.frameCount)
                {
                    s_frame = Time.frameCount;
                    s_current = FromInput();
                }
                return s_current;
            }
        }

        private static Event FromInput()
        {
            var e = new Event { type = EventType.Repaint };
            string typed = Input.inputString;
            foreach (KeyCode key in AllKeys)
            {
                if (key != KeyCode.None && Input.GetKeyDown(key))
                {
                    e.type = EventType.KeyDown;
                    e.keyCode = key;
                    break;
                }
            }
            if (e.type != EventType.KeyDown)
            {
                if (!string.IsNullOrEmpty(typed))
                {
                    e.type = EventType.KeyDown;
                }
                else
                {
                    foreach (KeyCode key in AllKeys)
                    {
                        if (key != KeyCode.None && Input.GetKeyUp(key))
                        {
                            e.type = EventType.KeyUp;
                            e.keyCode = key;
                            break;
                        }
                    }
                }
            }
            if (e.type == EventType.KeyDown && !string.IsNullOrEmpty(typed))
            {
                e.character = typed[0];
            }
            e.alt = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
            e.shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            // Caps Lock is a toggle: each press turns it on or off.
            if (Input.GetKeyDown(KeyCode.CapsLock))
            {
                s_capsLock = !s_capsLock;
            }
            e.capsLock = s_capsLock;
            return e;
        }
    }
}
