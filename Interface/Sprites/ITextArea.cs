/*
 * A plain text box that is not an ISprite. It has its own location, size, visibility, active,
 * inactive, background and border colors, border thickness, font, start text, current text and
 * Capacity, plus enable, disable and dispose.
 */
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface ITextArea
    {
        Color ActiveTextColor { get; set; }
        Color BackgroundColor { get; set; }
        Color BorderColor { get; set; }
        int BorderThickness { get; set; }
        int Capacity { get; set; }
        FontFamily FontFamily { get; set; }
        double FontSize { get; set; }
        double Height { get; set; }
        Color InactiveTextColor { get; set; }
        Point Location { get; set; }
        string StartText { get; set; }
        string Text { get; set; }
        bool Visible { get; set; }
        double Width { get; set; }
        void Disable();
        void Dispose();
        void Enable();
    }
}
