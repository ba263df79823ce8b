/*
 * A text entry sprite with active and inactive colors, a keyboard mode, a tab order, and events
 * for input changes, input completion and on-screen keyboard visibility.
 */
using System;
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface ITextInput : ISprite
    {
        event EventHandler InputChanged;
        event EventHandler InputComplete;
        event EventHandler OnKeyboardScreenHidden;
        event EventHandler OnKeyboardScreenShown;
        Color ActiveColor { get; set; }
        Color ActiveTextColor { get; set; }
        Color BackgroundColor { get; set; }
        double FontSize { get; set; }
        Color InactiveTextColor { get; set; }
        KeyboardType Mode { get; set; }
        string StartText { get; set; }
        int TabOrder { get; set; }
        /// <summary>
        /// Text is read-only here, so changes go through SetText, where forceUpdate defaults to
        /// false.
        /// </summary>
        string Text { get; }
        void HighlightTextOnceOff();
        void RemoveFocus();
        void SetText(string text, bool forceUpdate = false);
    }
}
