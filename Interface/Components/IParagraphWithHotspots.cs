/*
 * Paragraph component whose hotspots accept dropped words. DropWordHitTest maps a point and a held
 * word to an int, while DropWord and ClickParagraph return bools, and WordRemoved is raised when a
 * word is removed. IsFull and IsCorrect expose state, and CorrectParagraph holds the target text.
 * SetParagraphToCorrect takes an optional string that defaults to null.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IParagraphWithHotspots
    {
        event EventHandler<WordRemovedEventArgs> WordRemoved;
        int BlankWidth { get; set; }
        string CorrectParagraph { get; }
        IText CurrentParagraph { get; set; }
        Color HighlightColor { get; set; }
        List<ParagraphHotSpot> HotSpots { get; }
        bool IsCorrect { get; }
        bool IsFull { get; }
        Point Location { get; set; }
        void ClearRectangles();
        bool ClickParagraph(Point pressedPoint);
        void Disable();
        void Dispose();
        bool DropWord(Point pressedPoint, string heldWord);
        int DropWordHitTest(Point pressedPoint, string heldWord);
        void Enable();
        void HighlightContextWordsAndCorrectlyPlacedWords();
        void Highlight();
        void HighlightText(string text, int occurrence);
        void HighlightWrongWords();
        void LockCorrectAnswers();
        void RemoveAllIncorrects();
        void SetParagraphToCorrect(string correctParagraph = null);
        void SetUpHotSpots();
        /// <summary>
        /// getHotspotRectAtIndex is the only member spelled in lower camel case, and callers must
        /// use that exact spelling.
        /// </summary>
        Rect getHotspotRectAtIndex(int i);
        void Unhighlight();
    }
}
