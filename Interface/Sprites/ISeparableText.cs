/*
 * Text split into separately addressable letters, each an IText that can be reached by index or
 * through Letters. It raises per-letter press events and shares color, font, placement and enable
 * state across all the letters.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Event;
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface ISeparableText : IHighlightable
    {
        event EventHandler<LetterPressEventArgs> LetterPressBegan;
        event EventHandler<LetterPressEventArgs> LetterPressEnded;
        event EventHandler<LetterPressEventArgs> LetterPressed;
        int Count { get; }
        IText this[int i] { get; }
        IEnumerable<IText> Letters { get; }
        Point Location { get; set; }
        Point LocationOffset { get; set; }
        FontFamily TextFontFamily { get; set; }
        bool Visible { get; set; }
        double Width { get; set; }
        int ZIndex { get; set; }
        void Disable();
        void Dispose();
        void Enable();
        string GetText();
        void SetColor(Color color);
        void SetGrayColor(Color color);
        void SetHighlightColor(Color color);
        void SetText(string text);
        /// <summary>
        /// Returns an array of WaitEvents rather than a single one, and miliseconds defaults to
        /// 1000.
        /// </summary>
        WaitEvent[] SlideAllLettersHome(int miliseconds = 1000);
    }
}
