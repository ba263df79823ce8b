/*
 * A text sprite: font, size, alignment, wrapping and line spacing, fitting text to a width or
 * height, and mapping between points and character positions. It also has many styling calls
 * (highlight, bold, gray, underline, size, hide and show, enable and disable, backdrop highlight)
 * that find their target by a word plus an occurrence number, or by a start index and length.
 */
using System.Collections.Generic;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface IText : ISprite, IHighlightable, IGrayable, IBlinkable
    {
        Color BackgroundColor { get; set; }
        FontFamily FontFamily { get; set; }
        double FontSize { get; set; }
        bool IsWrapped { get; }
        int LineCount { get; }
        float LineSpacing { get; set; }
        TextPressEventRegionType PressEventRegionType { get; set; }
        double Scale { get; set; }
        TextAlignment TextAlignment { get; set; }
        VerticalContentAlignment VerticalContentAlignment { get; set; }
        bool WordWrap { get; set; }
        /// <summary>
        /// Besides a phrase and occurrence, the backdrop calls accept a WordOccurrence, the element
        /// type that GetOccurrencesForWordsInPhrase returns, so its results can be passed straight
        /// in.
        /// </summary>
        bool BackdropHighlight(WordOccurrence occurrence, Color color = default(Color));
        bool BackdropHighlight(string phrase, int occurrence, Color color = default(Color));
        bool BackdropUnhighlight(WordOccurrence occurrence);
        bool BackdropUnhighlight(string phrase, int occurrence);
        void BoldAllText();
        bool BoldText(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true);
        void Center();
        void CenterAndLeftJustifyOnParent(uint minMargin = 0);
        void CenterOnParent();
        int ConvertLocationToCharacterPosition(Point relativeLocation);
        Point ConvertPositionToLocation(int index);
        void DisableAllWords();
        bool DisableWord(string word, int occurrence);
        void EnableAllWords();
        bool EnableWord(string word, int occurrence);
        /// <summary>
        /// All three Fit methods return a double, and FitTextToWidth() with no argument is a
        /// separate overload rather than a default width.
        /// </summary>
        double FitTextToHeight(double height);
        double FitTextToWidth();
        double FitTextToWidth(double width);
        string GetBoldedPhraseFromSubstring(string substring, int occurrence);
        Color GetGrayColor();
        Color GetHighlightColor();
        List<WordOccurrence> GetOccurrencesForWordsInPhrase(string phrase, int occurrence, bool includePunctuation = false);
        string GetText();
        TextInstance GetTextInstanceAtPoint(Point point);
        string GetTextMeshText(bool includeFormatting = false);
        Rect[] GetTextRects(string text, int occurrence = 1, int startIndex = 0, bool ignoreCase = false);
        bool GrayText(string word, int occurrence, bool ignoreCase = false);
        bool HideWord(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true, bool allowTrailingColons = true, int startIndex = 0);
        void HighlightAllText();
        /// <summary>
        /// Targets characters by startIndex and length rather than by word lookup, as
        /// ChangeFontSizeForSubstring also does.
        /// </summary>
        bool HighlightSubstring(int startIndex, int length);
        bool ChangeFontSizeForSubstring(int startIndex, int length, int size);
        /// <summary>
        /// With the defaults filled in, HighlightText("cat") is HighlightText("cat", 1, false,
        /// true, true, 0). BoldText and several other word calls have no default occurrence, so it
        /// must be passed.
        /// </summary>
        bool HighlightText(string word, int occurrence = 1, bool ignoreCase = false, bool wholeWordOnly = true, bool allowTrailingColons = true, int startIndex = 0);
        bool IsBolded(string word, int occurrence = 1, bool ignoreCase = false);
        bool IsTextGrayed(string word, int occurrence = 1);
        bool IsTextHighlighted(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true, int startIndex = 0);
        bool IsWordEnabled(string word, int occurrence, bool ignoreCase = false);
        WaitEvent ScaleTo(double scale, float milliseconds, EaseType easeType = EaseType.linear);
        /// <summary>
        /// a defaults to 0xFF, which is 255, so SetColor(255, 0, 0) passes full alpha.
        /// </summary>
        void SetColor(int r, int g, int b, int a = 0xFF);
        void SetGrayColor(Color color);
        void SetGrayColor(int r, int g, int b);
        void SetHighlightColor(Color color);
        void SetHighlightColor(int r, int g, int b);
        void SetText(string text);
        /// <summary>
        /// When the second argument is a bool, as in ShowWord("cat", true), the softFail overload
        /// is chosen, while an int in that place selects this occurrence overload.
        /// </summary>
        bool ShowWord(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true, int startIndex = 0, bool includePunctuation = false);
        bool ShowWord(string word, bool softFail, int startIndex = 0);
        bool SizeText(string word, int occurrence, int size, bool ignoreCase = false, bool wholeWordOnly = true);
        void UnBoldAllText();
        bool UnBoldText(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true);
        void UnHighlightAllText();
        bool UnHighlightText(string word, int occurrence = 1, bool ignoreCase = false, bool wholeWordOnly = true, int startIndex = 0);
        bool UnderlineText(string word, int occurrence);
        bool UnderlineText(string word, int occurrence, Color underlineColor);
    }
}
