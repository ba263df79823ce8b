// Stand-in for the game engine's immediate-mode GUI styles (GUIStyle, GUIStyleState, RectOffset, GUIContent):
// headless, written from the callers. Nothing is drawn; the settings are kept, and text height is estimated
// as wrapped lines of half-em-wide characters.
using System;

namespace UnityEngine
{
    public class RectOffset
    {
        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }

        public int right { get; set; }

        public int top { get; set; }

        public int bottom { get; set; }

        public int horizontal
        {
            get { return left + right; }
        }

        public int vertical
        {
            get { return top + bottom; }
        }
    }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }

        public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Unity's GUIContent also has image and tooltip and constructors taking text; this stub keeps
    /// text only.
    /// </summary>
    public class GUIContent
    {
        public GUIContent()
        {
            text = string.Empty;
        }

        public string text { get; set; }
    }

    /// <summary>
    /// Unity's GUIStyle also has margin, overflow, alignment, richText, clipping, the focused and
    /// onFocused states, CalcSize and Draw; this stub keeps only the settings below and an
    /// estimated CalcHeight.
    /// </summary>
    public sealed class GUIStyle
    {
        /// <summary>Size used when fontSize is 0 (the font's own size).</summary>
        private const int DefaultFontSize = 13;

        public GUIStyleState normal { get; set; } = new GUIStyleState();

        public GUIStyleState onNormal { get; set; } = new GUIStyleState();

        public GUIStyleState hover { get; set; } = new GUIStyleState();

        public GUIStyleState active { get; set; } = new GUIStyleState();

        public GUIStyleState onHover { get; set; } = new GUIStyleState();

        public GUIStyleState onActive { get; set; } = new GUIStyleState();

        public RectOffset padding { get; set; } = new RectOffset();

        public RectOffset border { get; set; } = new RectOffset();

        public Font font { get; set; }

        public int fontSize { get; set; }

        public bool wordWrap { get; set; }

        public float fixedWidth { get; set; }

        public float fixedHeight { get; set; }

        /// <summary>Height of the content shown at the given width, with padding.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0f)
            {
                return fixedHeight;
            }
            float size = fontSize > 0 ? fontSize : DefaultFontSize;
            float charWidth = size * 0.5f;
            float lineHeight = (float)Math.Ceiling(size * 1.2f);
            int charsPerLine = Math.Max(1, (int)((width - padding.horizontal) / charWidth));
            int lines = 0;
            foreach (string paragraph in (content == null || content.text == null ? string.Empty : content.text).Split('\n'))
            {
                lines += wordWrap ? Math.Max(1, (paragraph.Length + charsPerLine - 1) / charsPerLine) : 1;
            }
            return lines * lineHeight + padding.vertical;
        }
    }
}
