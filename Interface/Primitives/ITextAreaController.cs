/*
 * Declares a disposable text area with name, screen rect, font size and family, a capacity,
 * current and start text, separate active, inactive and start text colors, visibility, and an
 * enable switch.
 */
using System;

namespace Imagine.Interface.Primitives
{
    public interface ITextAreaController : IDisposable
    {
        bool Visible { get; set; }
        int Capacity { get; set; }
        int FontSize { get; set; }
        string Text { get; set; }
        string Name { get; set; }
        string StartText { get; set; }
        QuaviTix.Rect ScreenRect { get; set; }
        QuaviTix.Color ActiveTextColor { get; set; }
        QuaviTix.Color InactiveTextColor { get; set; }
        QuaviTix.Color StartTextColor { get; set; }
        QuaviTix.FontFamily FontFamily { get; set; }
        void Enable();
        void Disable();
        bool IsEnabled { get; }
    }
}
