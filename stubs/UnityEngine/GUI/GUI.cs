// Stand-in for the game engine's immediate-mode GUI (GUI, GUILayout, GUILayoutOption): headless, written from
// the callers. Nothing is drawn and there is no pointer or keyboard on these controls: buttons are never
// pressed, fields and toggles return the values given, scroll views keep their position; window functions
// are still called so their contents run.
namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin s_skin;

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
            return false;
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return false;
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return value;
        }

        public static string TextField(Rect position, string text)
        {
            return text;
        }

        public static string TextArea(Rect position, string text)
        {
            return text;
        }

        public static string PasswordField(Rect position, string password, char maskChar)
        {
            return password;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            if (func != null)
            {
                func(id);
            }
            return clientRect;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void SetNextControlName(string name)
        {
        }

        /// <summary>No control takes the keyboard focus here.</summary>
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
