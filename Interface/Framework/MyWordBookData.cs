/*
 * Holds one word-book entry as plain settable properties: dataset number, category and highlight
 * category, tab row, display text, icon name, an animation flag and two sentence audio names.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One word of the word book.
    /// </summary>
    public class MyWordBookData
    {
        public int Dataset { get; set; }
        public string Category { get; set; }
        public string HighlightCategory { get; set; }
        public int TabRow { get; set; }
        public string DisplayText { get; set; }
        public string IconName { get; set; }
        public bool IsAnimation { get; set; }
        public string SentenceAudio1 { get; set; }
        public string SentenceAudio2 { get; set; }
    }
}
