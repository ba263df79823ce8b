using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Framework;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// One text box of a book page, as read from the book's data: its number on the page, where
    /// it sits, how wide it is, how its text looks, and its lines (each with the audio that reads
    /// it).
    /// </summary>
    public class TextBoxData
    {
        public int BoxNumber { get; set; }

        public Point Location { get; set; }

        public double Width { get; set; }

        public double FontSize { get; set; }

        public FontFamily FontFamily { get; set; }

        public Color TextColor { get; set; }

        public Color HighlightColor { get; set; }

        public List<LineData> Lines { get; set; }
    }
}
