/*
 * Declares a text sprite controller that adds the text, font, sizing, alignment, colour, wrapping
 * and scale settings of a text block to the sprite controller. It finds a word by its occurrence
 * number, optionally ignoring case or matching whole words only. It can then size, colour,
 * underline or bold that word, test its colour or bold state, or map between character indexes and
 * points.
 */
using Imagine.Interface.Primitives;
using QuaviTix;
using Color = QuaviTix.Color;
using Point = QuaviTix.Point;
using TextAlignment = QuaviTix.TextAlignment;

namespace Imagine.Interface.Framework
{
    public interface ITextController : ISpriteController
    {
        string FormattedText { get; }
        FontFamily FontFamily { get; set; }
        float LineSpacing { get; set; }
        int LineCount { get; }
        int FontSize { get; set; }
        /// <summary>
        /// Read-only measured size as float, separate from the settable double Width and Height
        /// below.
        /// </summary>
        float ActualWidth { get; }
        float ActualHeight { get; }
        TextAlignment Alignment { get; set; }
        VerticalContentAlignment VerticalContentAlignment { get; set; }
        Color Color { get; set; }
        Color BackgroundColor { get; set; }
        bool IsWrapped { get; }
        double Width { get; set; }
        double Height { get; set; }
        bool WordWrap { get; set; }
        double XAlignmentOffset { get; set; }
        double YAlignmentOffset { get; set; }
        string Text { get; set; }
        double Scale { get; set; }
        WordOccurrence GetWordAtPoint(Point point);
        WordBounds WordOccurrenceBounds { get; }
        Rect[] GetTextRects(string text, int occurrence, int startIndex, bool ignoreCase = false);
        /// <summary>
        /// Callers using this interface get the default arguments written here, whatever an
        /// implementing class declares; when they are left out, matching is case-sensitive and
        /// whole-word.
        /// </summary>
        bool SizeSubText(string word, int occurrence, int fontSize, bool ignoreCase = false, bool wholeWordOnly = true);
        bool DeSizeSubText(string word, int occurrence, bool ignoreCase = false, bool wholeWordsOnly = true, bool includePunctuations = false);
        bool ColorizeSubText(string word, int occurrence, Color color, bool ignoreCase = false, bool wholeWordsOnly = true, bool allowTrailingColons = true, int startIndex = 0);
        /// <summary>
        /// Range overload: selects characters by start index and length instead of by word and
        /// occurrence, so it pairs with GetIndexAtPoint.
        /// </summary>
        bool ColorizeSubText(int startIndex, int length, Color color);
        bool DeColorizeSubText(string word, int occurrence, bool ignoreCase = false, bool wholeWordsOnly = true, int startIndex = 0, bool includePunctuations = false);
        void DeColorizeAllText();
        void ColorizeAllText(Color color);
        Point GetPointAtIndex(int index);
        int GetIndexAtPoint(Point location);
        bool DeUnderlineText(string word, int occurrence);
        bool DeUnderlineText();
        bool UnderlineText(string word, int occurrence);
        bool UnderlineText(string word, int occurrence, Color underlineColor);
        bool IsColored(string word, int occurrence, Color color, bool ignoreCase = false, bool wholeWordOnly = true, int startIndex = 0);
        bool BoldSubText(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true);
        bool UnBoldSubText(string word, int occurrence, bool ignoreCase = false, bool wholeWordsOnly = true, bool includePunctuations = false);
        void UnBoldAllText();
        void BoldAllText();
        bool IsBolded(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true);
        string GetBoldedPhraseFromSubstring(string substring, int occurrence);
    }
}
