// Stand-in for the game engine's Input (headless; written from the callers). There are no devices:
// input is typed on standard input, one
// command a line (coordinates are screen pixels as mousePosition gives them, origin bottom-left):
//   click X Y | down X Y | up X Y | move X Y | touch X Y | key NAME | keydown NAME | keyup NAME |
//   type TEXT | wait FRAMES | await TEXT (until a log line holding TEXT, after the last one awaited) |
//   quit
// Queued events are applied at the start of a frame; a press and its release fall in different
// frames, so GetMouseButtonDown/GetKeyDown each see their frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Serves the engine's static input queries from three key sets: held, pressed this frame and
    /// released this frame, with mouse buttons counted as Mouse0 onward. BeginFrame rebuilds these
    /// sets each frame from a queue that the Feed methods fill. A background reader thread turns
    /// standard-input commands into those queued events. BeginFrame must run once at the start of
    /// every frame: it clears the per-frame sets, ages touches, applies queued events up to the
    /// next end-of-frame mark, and stops applying while an awaited text has not yet reached
    /// NoteLog. Only Horizontal and Vertical are smoothed over time; every other axis is read raw.
    /// </summary>
    public sealed class Input
    {
        private enum EventKind
        {
            Move,
            ButtonDown,
            ButtonUp,
            KeyDown,
            KeyUp,
            Text,
            TouchBegin,
            TouchEnd,
            EndFrame,
            Await,
            Quit
        }

        private struct InputEvent
        {
            public EventKind Kind;
            public Vector3 Position;
            public int Button;
            public KeyCode Key;
            public string Text;
        }

        private static readonly ConcurrentQueue<InputEvent> s_queue = new ConcurrentQueue<InputEvent>();
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static readonly List<Touch> s_touches = new List<Touch>();
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static Vector3 s_mousePosition;
        private static Vector3 s_lastMousePosition;
        private static string s_inputString = string.Empty;
        private static Thread s_reader;
        private static readonly List<string> s_logSince = new List<string>();
        private static string s_awaiting;

        // ---- mouse ----

        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return s_held.Contains(MouseKey(button));
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_down.Contains(MouseKey(button));
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_up.Contains(MouseKey(button));
        }

        private static KeyCode MouseKey(int button)
        {
            return KeyCode.Mouse0 + button;
        }

        // ---- keys ----

        public static bool anyKey
        {
            get { return s_held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return s_down.Count > 0; }
        }

        public static string inputString
        {
            get { return s_inputString; }
        }

        public static bool GetKey(KeyCode key)
        {
            return s_held.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return s_held.Contains(KeyFromName(name));
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_down.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return s_down.Contains(KeyFromName(name));
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_up.Contains(key);
        }

        public static bool GetKeyUp(string name)
        {
            return s_up.Contains(KeyFromName(name));
        }

        /// <summary>Key names as the engine spells them: "a", "space", "left shift", "up", "return", "[1]" ...</summary>
        private static KeyCode KeyFromName(string name)
        {
            KeyCode key;
            if (TryParseKey(name, out key))
            {
                return key;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        private static readonly Dictionary<string, KeyCode> s_keyNames = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
        {
            { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
            { "left shift", KeyCode.LeftShift }, { "right shift", KeyCode.RightShift }, { "left ctrl", KeyCode.LeftControl },
            { "right ctrl", KeyCode.RightControl }, { "left alt", KeyCode.LeftAlt }, { "right alt", KeyCode.RightAlt },
            { "enter", KeyCode.KeypadEnter }, { "page up", KeyCode.PageUp }, { "page down", KeyCode.PageDown },
            { "left cmd", KeyCode.LeftCommand }, { "right cmd", KeyCode.RightCommand }, { "caps lock", KeyCode.CapsLock }
        };

        private static bool TryParseKey(string name, out KeyCode key)
        {
            name = name.Trim();
            if (s_keyNames.TryGetValue(name, out key))
            {
                return true;
            }
            if (name.Length == 1)
            {
                return TryKeyForChar(name[0], out key);
            }
            if (name.Length == 3 && name[0] == '[' && name[2] == ']' && char.IsDigit(name[1]))
            {
                key = KeyCode.Keypad0 + (name[1] - '0');
                return true;
            }
            return Enum.TryParse(name.Replace(" ", string.Empty), true, out key) && Enum.IsDefined(typeof(KeyCode), key);
        }

        private static bool TryKeyForChar(char c, out KeyCode key)
        {
            c = char.ToLowerInvariant(c);
            if ((c >= 'a' && c <= 'z') || (c >= ' ' && c <= '@') || (c >= '[' && c <= '`'))
            {
                key = (KeyCode)c;
                return Enum.IsDefined(typeof(KeyCode), key);
            }
            if (c == '\n' || c == '\r')
            {
                key = KeyCode.Return;
                return true;
            }
            if (c == '\t')
            {
                key = KeyCode.Tab;
                return true;
            }
            if (c == '\b')
            {
                key = KeyCode.Backspace;
                return true;
            }
            key = KeyCode.None;
            return false;
        }

        // ---- axes and buttons ----

        private static float RawAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical":
                    return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                case "Mouse X":
                    return (s_mousePosition.x - s_lastMousePosition.x) * 0.1f;
                case "Mouse Y":
                    return (s_mousePosition.y - s_lastMousePosition.y) * 0.1f;
                case "Mouse ScrollWheel":
                    // The scroll wheel always reads 0 in this stub, whereas Unity reports how far
                    // the wheel moved this frame.
                    return 0f;
                default:
                    return ButtonKeys(axisName).Any(GetKey) ? 1f : 0f;
            }
        }

        private static IEnumerable<KeyCode> ButtonKeys(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
                case "Cancel": return new[] { KeyCode.Escape };
                case "Horizontal": return new[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D };
                case "Vertical": return new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.W, KeyCode.S };
                default: throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            }
        }

        public static float GetAxisRaw(string axisName)
        {
            return RawAxis(axisName);
        }

        /// <summary>Moves toward the raw value at 3 units a second (snapping to 0 when reversed), as keyboard axes do.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName.StartsWith("Mouse", StringComparison.Ordinal))
            {
                return RawAxis(axisName);
            }
            float value;
            // An axis name other than Horizontal, Vertical or one starting with Mouse gives 0 here
            // without error, even Fire1 or Jump while held; Unity throws an ArgumentException for
            // an axis that is not set up. GetAxisRaw here does throw for a name that ButtonKeys
            // does not know.
            s_axes.TryGetValue(axisName, out value);
            return value;
        }

        private static void UpdateAxes()
        {
            foreach (string axis in new[] { "Horizontal", "Vertical" })
            {
                float raw = RawAxis(axis);
                float value;
                s_axes.TryGetValue(axis, out value);
                if (raw != 0f && Math.Sign(raw) != Math.Sign(value) && value != 0f)
                {
                    value = 0f;
                }
                value = Mathf.MoveTowards(value, raw, 3f * Time.unscaledDeltaTime);
                s_axes[axis] = value;
            }
        }

        public static bool GetButton(string buttonName)
        {
            return ButtonKeys(buttonName).Any(GetKey);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return ButtonKeys(buttonName).Any(GetKeyDown);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return ButtonKeys(buttonName).Any(GetKeyUp);
        }

        public static void ResetInputAxes()
        {
            s_axes.Clear();
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
        }

        public static string[] GetJoystickNames()
        {
            return new string[0];
        }

        // ---- touches and motion ----

        public static bool multiTouchEnabled { get; set; } = true;

        public static Touch[] touches
        {
            get { return s_touches.ToArray(); }
        }

        public static int touchCount
        {
            get { return s_touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        /// <summary>No accelerometer: the device lies still, face up.</summary>
        public static Vector3 acceleration
        {
            get { return new Vector3(0f, 0f, -1f); }
        }

        public static AccelerationEvent[] accelerationEvents
        {
            get { return new AccelerationEvent[0]; }
        }

        public static int accelerationEventCount
        {
            get { return 0; }
        }

        public static AccelerationEvent GetAccelerationEvent(int index)
        {
            throw new IndexOutOfRangeException("Index out of bounds.");
        }

        // ---- feeding (stand-in plumbing; the program calls these through Player) ----

        private static void Enqueue(EventKind kind, Vector3 position = default(Vector3), int button = 0, KeyCode key = KeyCode.None, string text = null)
        {
            s_queue.Enqueue(new InputEvent { Kind = kind, Position = position, Button = button, Key = key, Text = text });
        }

        internal static void FeedMove(float x, float y)
        {
            Enqueue(EventKind.Move, new Vector3(x, y, 0f));
        }

        internal static void FeedButton(int button, bool down)
        {
            Enqueue(down ? EventKind.ButtonDown : EventKind.ButtonUp, button: button);
        }

        internal static void FeedKey(KeyCode key, bool down)
        {
            Enqueue(down ? EventKind.KeyDown : EventKind.KeyUp, key: key);
        }

        internal static void FeedText(string text)
        {
            Enqueue(EventKind.Text, text: text);
        }

        internal static void FeedTouch(float x, float y, bool begin)
        {
            Enqueue(begin ? EventKind.TouchBegin : EventKind.TouchEnd, new Vector3(x, y, 0f));
        }

        internal static void FeedEndFrame(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Enqueue(EventKind.EndFrame);
            }
        }

        internal static void FeedClick(float x, float y, int button)
        {
            FeedMove(x, y);
            FeedButton(button, true);
            FeedEndFrame(1);
            FeedButton(button, false);
            FeedEndFrame(1);
        }

        internal static void FeedTapKey(KeyCode key, string text)
        {
            FeedKey(key, true);
            if (!string.IsNullOrEmpty(text))
            {
                FeedText(text);
            }
            FeedEndFrame(1);
            FeedKey(key, false);
            FeedEndFrame(1);
        }

        internal static void FeedTypeText(string text)
        {
            foreach (char c in text)
            {
                KeyCode key;
                if (!TryKeyForChar(c, out key))
                {
                    key = KeyCode.None;
                }
                bool shifted = char.IsUpper(c);
                if (shifted)
                {
                    FeedKey(KeyCode.LeftShift, true);
                }
                FeedTapKey(key, c.ToString());
                if (shifted)
                {
                    FeedKey(KeyCode.LeftShift, false);
                }
            }
        }

        /// <summary>Reads one typed command (see the top of this file); false when it is not understood.</summary>
        internal static bool FeedCommand(string line)
        {
            if (line == null)
            {
                return false;
            }
            line = line.Trim();
            if (line.Length == 0)
            {
                return true;
            }
            int space = line.IndexOf(' ');
            string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? string.Empty : line.Substring(space + 1);
            string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float x = 0f, y = 0f;
            bool hasPoint = args.Length >= 2
                && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
            KeyCode key;
            switch (verb)
            {
                case "click":
                    if (!hasPoint) { return false; }
                    FeedClick(x, y, 0);
                    return true;
                case "down":
                    if (!hasPoint) { return false; }
                    FeedMove(x, y);
                    FeedButton(0, true);
                    FeedEndFrame(1);
                    return true;
                case "up":
                    if (!hasPoint) { return false; }
                    FeedMove(x, y);
                    FeedButton(0, false);
                    FeedEndFrame(1);
                    return true;
                case "move":
                    if (!hasPoint) { return false; }
                    FeedMove(x, y);
                    FeedEndFrame(1);
                    return true;
                case "touch":
                    if (!hasPoint) { return false; }
                    FeedTouch(x, y, true);
                    FeedEndFrame(1);
                    FeedTouch(x, y, false);
                    FeedEndFrame(1);
                    return true;
                case "key":
                    if (!TryParseKey(rest, out key)) { return false; }
                    FeedTapKey(key, rest.Trim().Length == 1 ? rest.Trim() : KeyText(key));
                    return true;
                case "keydown":
                    if (!TryParseKey(rest, out key)) { return false; }
                    FeedKey(key, true);
                    FeedEndFrame(1);
                    return true;
                case "keyup":
                    if (!TryParseKey(rest, out key)) { return false; }
                    FeedKey(key, false);
                    FeedEndFrame(1);
                    return true;
                case "type":
                    FeedTypeText(rest);
                    return true;
                case "wait":
                    int frames;
                    if (!int.TryParse(rest.Trim(), out frames)) { return false; }
                    FeedEndFrame(frames);
                    return true;
                case "await":
                    Enqueue(EventKind.Await, text: rest.Trim());
                    return true;
                case "quit":
                    Enqueue(EventKind.Quit);
                    return true;
                default:
                    return false;
            }
        }

        private static string KeyText(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.Space: return " ";
                case KeyCode.Return:
                case KeyCode.KeypadEnter: return "\n";
                case KeyCode.Backspace: return "\b";
                default: return null;
            }
        }

        /// <summary>True once standard input has ended and every event read from it has been applied.</summary>
        internal static bool StandardInputUsedUp
        {
            get { return s_reader != null && !s_reader.IsAlive && s_queue.IsEmpty && s_awaiting == null; }
        }

        /// <summary>Keeps the log lines standard input may await (see Debug).</summary>
        internal static void NoteLog(string text)
        {
            if (s_reader == null)
            {
                return;
            }
            lock (s_logSince)
            {
                s_logSince.Add(text);
            }
        }

        /// <summary>True while the awaited text has not been logged; once it has, the lines up to it are spent.</summary>
        private static bool Awaiting()
        {
            if (s_awaiting == null)
            {
                return false;
            }
            lock (s_logSince)
            {
                int found = s_logSince.FindIndex(line => line.Contains(s_awaiting));
                if (found < 0)
                {
                    return true;
                }
                s_logSince.RemoveRange(0, found + 1);
            }
            s_awaiting = null;
            return false;
        }

        internal static void StartReadingStandardInput()
        {
            if (s_reader != null)
            {
                return;
            }
            s_reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    if (!FeedCommand(line))
                    {
                        Console.Error.WriteLine("Input: not understood: " + line);
                    }
                }
            });
            s_reader.IsBackground = true;
            s_reader.Name = "Input reader";
            s_reader.Start();
        }

        /// <summary>Applies queued events up to the next end-of-frame mark (start of each frame).</summary>
        internal static void BeginFrame()
        {
            s_down.Clear();
            s_up.Clear();
            s_inputString = string.Empty;
            s_lastMousePosition = s_mousePosition;
            for (int i = s_touches.Count - 1; i >= 0; i--)
            {
                Touch t = s_touches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    s_touches.RemoveAt(i);
                    continue;
                }
                t.m_Phase = TouchPhase.Stationary;
                t.m_PositionDelta = Vector2.zero;
                t.m_TimeDelta = Time.unscaledDeltaTime;
                s_touches[i] = t;
            }

            InputEvent e;
            while (!Awaiting() && s_queue.TryDequeue(out e))
            {
                if (e.Kind == EventKind.EndFrame)
                {
                    break;
                }
                if (e.Kind == EventKind.Await)
                {
                    s_awaiting = e.Text;
                    continue;
                }
                Apply(e);
            }
            UpdateAxes();
        }

        private static void Apply(InputEvent e)
        {
            switch (e.Kind)
            {
                case EventKind.Move:
                    s_mousePosition = e.Position;
                    break;
                case EventKind.ButtonDown:
                    Press(MouseKey(e.Button));
                    break;
                case EventKind.ButtonUp:
                    Release(MouseKey(e.Button));
                    break;
                case EventKind.KeyDown:
                    Press(e.Key);
                    break;
                case EventKind.KeyUp:
                    Release(e.Key);
                    break;
                case EventKind.Text:
                    s_inputString += e.Text;
                    break;
                case EventKind.TouchBegin:
                    s_touches.Add(new Touch { m_FingerId = FreeFingerId(), m_Position = e.Position, m_Phase = TouchPhase.Began, m_TapCount = 1, m_TimeDelta = Time.unscaledDeltaTime });
                    break;
                case EventKind.TouchEnd:
                    for (int i = 0; i < s_touches.Count; i++)
                    {
                        Touch t = s_touches[i];
                        if (t.phase != TouchPhase.Ended)
                        {
                            t.m_PositionDelta = (Vector2)e.Position - t.m_Position;
                            t.m_Position = e.Position;
                            t.m_Phase = TouchPhase.Ended;
                            s_touches[i] = t;
                            break;
                        }
                    }
                    break;
                case EventKind.Quit:
                    Application.Quit();
                    break;
            }
        }

        private static int FreeFingerId()
        {
            int id = 0;
            while (s_touches.Any(t => t.m_FingerId == id))
            {
                id++;
            }
            return id;
        }

        private static void Press(KeyCode key)
        {
            if (key == KeyCode.None)
            {
                return;
            }
            if (s_held.Add(key))
            {
                s_down.Add(key);
            }
        }

        private static void Release(KeyCode key)
        {
            if (s_held.Remove(key))
            {
                s_up.Add(key);
            }
        }
    }
}
