using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// A header cell of a selectable table: a row or column label, or the empty corner cell. Its
    /// text is a child of the cell's rectangle.
    /// </summary>
    public class TableLabelCell : TableCell
    {
        public TableLabelCell(IRectangleFactory rectangleFactory, ITextFactory textFactory, ISprite parent, Rect rect,
            string text, Color cellColor, double fontSize)
            : base(rectangleFactory, parent, rect, cellColor)
        {
            TextSprite = textFactory.Create(text, Background);
            TextSprite.FontSize = fontSize;
        }

        public IText TextSprite { get; private set; }

        /// <summary>
        /// Fills the cell with the text and centres it both ways.
        /// </summary>
        public void Layout()
        {
            TextSprite.CenterOnParent();
        }
    }
}
