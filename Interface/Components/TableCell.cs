using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// One cell of a selectable table: a coloured rectangle placed on the table's root sprite.
    /// The label cells and the selectable cells build on it.
    /// </summary>
    public class TableCell
    {
        protected readonly IRectangleSprite Background;

        public TableCell(IRectangleFactory rectangleFactory, ISprite parent, Rect rect, Color cellColor)
        {
            Background = rectangleFactory.Create(rect, parent);
            SetCellColor(cellColor);
        }

        /// <summary>
        /// The color last given to the cell's rectangle.
        /// </summary>
        public Color CellColor { get; private set; }

        public void SetCellColor(Color color)
        {
            CellColor = color;
            Background.SetColor(color);
        }
    }
}
