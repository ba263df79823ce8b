// Stand-in for the game engine's immediate-mode GUI (GUI, GUILayout, GUILayoutOption): headless, written from
// the callers. Nothing is drawn. The GUI controls take the typed pointer and keys as the engine's do: a button
// is pressed by a click that goes down and up inside it, a toggle flips on such a click, a text field takes the
// keyboard focus when pressed and then the typed characters (backspace deletes). Positions are GUI pixels
// (origin top-left), inside the window or scroll view being drawn. GUILayout controls are not pressed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin s_skin;
        private static readonly Stack<Vector2> s_origins = new Stack<Vector2>();
        private static Vector2 s_origin;
        private static int s_frame = -1;
        private static int s_nextControl;
        private static int s_keyboardControl = -1;
        private static Vector2 s_downPoint = new Vector2(-1f, -1f);
        private static readonly List<System.Action> s_windows = new List<System.Action>();
        private static readonly HashSet<string> s_shown = new HashSet<string>();
        private static readonly HashSet<string> s_wasShown = new HashSet<string>();
        private static int s_shownFrame = -1;

        public static GUISkin skin
        {
            get
            {
                if (s_skin == null)
                {
                    s_skin = new GUISkin { name = "Default" };
                }
                return s_skin;
            }
            set { s_skin = value; }
        }

        public static bool enabled { get; set; } = true;

        public static bool changed { get; set; }

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return Clicked(position, text);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Clicked(position, text);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return Clicked(position, text) ? !value : value;
        }

        public static string TextField(Rect position, string text)
        {
            return Edit(position, text);
        }

        public static string TextArea(Rect position, string text)
        {
            return Edit(position, text);
        }

        public static string PasswordField(Rect position, string password, char maskChar)
        {
            return Edit(position, password);
        }

        /// <summary>Numbers the controls of a frame in the order they are drawn, as the engine's control ids.</summary>
        private static int NextControl()
        {
            if (s_frame != Time.frameCount)
            {
                s_frame = Time.frameCount;
                s_nextControl = 0;
                if (Input.GetMouseButtonDown(0))
                {
                    s_downPoint = Pointer();
                }
            }
            return s_nextControl++;
        }

        private static Vector2 Pointer()
        {
            Vector3 mouse = Input.mousePosition;
            return new Vector2(mouse.x, Screen.height - mouse.y);
        }

        private static bool Inside(Rect position, Vector2 point)
        {
            return position.Contains(point - s_origin);
        }

        /// <summary>
        /// A click is a press and a release inside the control, released this frame; it is logged,
        /// as nothing is seen here.
        /// </summary>
        private static bool Clicked(Rect position, string text)
        {
            NextControl();
            bool clicked = enabled && Input.GetMouseButtonUp(0) && Inside(position, s_downPoint) && Inside(position, Pointer());
            if (clicked)
            {
                Debug.Log("GUI pressed: " + text);
            }
            return clicked;
        }

        private static string Edit(Rect position, string text)
        {
            int id = NextControl();
            if (enabled && Input.GetMouseButtonDown(0))
            {
                if (Inside(position, Pointer()))
                {
                    s_keyboardControl = id;
                }
                else if (s_keyboardControl == id)
                {
                    s_keyboardControl = -1;
                }
            }
            if (!enabled || s_keyboardControl != id)
            {
                return text;
            }
            text = text ?? string.Empty;
            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                }
                else if (c != '\n' && c != '\r')
                {
                    text += c;
                }
            }
            return text;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        /// <summary>
        /// As in the engine, the window's function runs once the OnGUI that declared it has
        /// returned, with its contents placed inside the window.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            // A window is logged when it opens (it was not drawn the frame before), as nothing is
            // seen here.
            if (s_shownFrame != Time.frameCount)
            {
                s_wasShown.Clear();
                if (s_shownFrame == Time.frameCount - 1)
                {
                    s_wasShown.UnionWith(s_shown);
                }
                s_shown.Clear();
                s_shownFrame = Time.frameCount;
            }
            s_shown.Add(text);
            if (!s_wasShown.Contains(text))
            {
                Debug.Log("GUI window: " + text);
            }
            if (func != null)
            {
                s_windows.Add(() =>
                {
                    Push(new Vector2(clientRect.x, clientRect.y));
                    try
                    {
                        func(id);
                    }
                    finally
                    {
                        Pop();
                    }
                });
            }
            return clientRect;
        }

        /// <summary>Runs the windows an OnGUI declared (stand-in plumbing; Player calls it).</summary>
        internal static void DrawWindows()
        {
            var windows = s_windows.ToArray();
            s_windows.Clear();
            foreach (var window in windows)
            {
                window();
            }
        }

        /// <summary>The view's contents are placed inside it, moved up and left by the scroll position.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Push(new Vector2(position.x, position.y) - scrollPosition);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            Pop();
        }

        private static void Push(Vector2 offset)
        {
            s_origins.Push(s_origin);
            s_origin += offset;
        }

        private static void Pop()
        {
            if (s_origins.Count > 0)
            {
                s_origin = s_origins.Pop();
            }
        }

        public static void SetNextControlName(string name)
        {
        }

        /// <summary>Named controls are GUILayout's here, which take no focus.</summary>
        public static string GetNameOfFocusedControl()
        {
            return string.Empty;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string m_Kind;
        internal readonly float m_Value;

        internal GUILayoutOption(string kind, float value)
        {
            m_Kind = kind;
            m_Value = value;
        }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption("Width", width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption("Height", height);
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            return text;
        }

        public static string TextArea(string text, int maxLength, params GUILayoutOption[] options)
        {
            return text;
        }
    }
}
