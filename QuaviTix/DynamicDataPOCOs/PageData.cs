using System.Collections.Generic;
using Imagine.Interface.Components;
using Imagine.Interface.Framework;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One page of a book: its number (0 is the cover), the color its number is shown in, its
    /// text boxes and its find-the-word instructions. The lists start empty: the book builds its
    /// cover from a number alone.
    /// </summary>
    public class PageData
    {
        public int PageNumber { get; set; }
        public Color PageNumberColor { get; set; }
        public List<TextBoxData> TextBoxes { get; set; } = new List<TextBoxData>();
        public List<FindWordInstructionData> FindWordInstruction { get; set; } = new List<FindWordInstructionData>();
    }
}
