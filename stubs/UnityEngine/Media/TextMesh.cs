// Stand-in for the game engine's TextMesh: headless, written from the callers. No glyphs are drawn; the
// object's renderer bounds are worked out from the text as if every character were half an em wide and
// each line one em (times lineSpacing) high, an em being fontSize * characterSize / 10 world units.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        /// <summary>Size used when fontSize is 0 (the font's own size).</summary>
        private const int DefaultFontSize = 13;

        private static readonly Regex RichTextTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        public bool richText { get; set; } = true;

        public string text { get; set; } = string.Empty;

        /// <summary>The engine gives a new text mesh its built-in Arial font.</summary>
        public Font font { get; set; } = new Font { name = "Arial" };

        public int fontSize { get; set; }

        public FontStyle fontStyle { get; set; }

        public float characterSize { get; set; } = 1f;

        public float lineSpacing { get; set; } = 1f;

        public float tabSize { get; set; } = 4f;

        public TextAnchor anchor { get; set; }

        public TextAlignment alignment { get; set; }

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        internal Bounds LocalBounds
        {
            get
            {
                string shown = text ?? string.Empty;
                // Rich text is on, as the engine's default is: tags take no room.
                shown = RichTextTag.Replace(shown, string.Empty);
                string[] lines = shown.Split('\n');
                int longest = 0;
                foreach (string line in lines)
                {
                    int length = 0;
                    foreach (char c in line)
                    {
                        length += c == '\t' ? (int)Math.Max(1f, tabSize) : 1;
                    }
                    longest = Math.Max(longest, length);
                }
                float em = (fontSize > 0 ? fontSize : DefaultFontSize) * characterSize / 10f;
                float width = longest * em * 0.5f;
                float height = shown.Length == 0 ? 0f : (lines.Length * lineSpacing) * em;
                int column = (int)anchor % 3;
                int row = (int)anchor / 3;
                float centerX = column == 0 ? width / 2f : column == 1 ? 0f : -width / 2f;
                float centerY = row == 0 ? -height / 2f : row == 1 ? 0f : height / 2f;
                return new Bounds(new Vector3(centerX, centerY, 0f), new Vector3(width, height, 0f));
            }
        }
    }
}
