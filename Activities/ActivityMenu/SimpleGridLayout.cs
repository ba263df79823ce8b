/*
 * Hands out positions for items laid left to right in rows separated by a fixed gap, wrapping when
 * an item would pass the right limit, and records the furthest right and bottom edges reached in
 * MaxWidth and MaxHeight. Call GetNextPosition once per item in display order, because each call
 * advances the shared cursor and row height.
 */
using QuaviTix;
using Point = QuaviTix.Point;

namespace Imagine.Activities.ActivityMenu
{
    public class SimpleGridLayout
    {
		public double MaxWidth { get; set; }
        public double MaxHeight { get; set; }
        private readonly int _itemSpacing;
	    private int _xLocation;
        private int _yLocation;
        private int _startX;
        private double _currentLineHeight;

        /// <summary>
        /// Wrap limit measured from zero, so a nonzero startX shortens the usable row.
        /// </summary>
        private int totalGridWidth = 753;

        public SimpleGridLayout(int itemSpacing, int startX = 0, int startY = 0)
        {
            _itemSpacing = itemSpacing;
            _xLocation = _startX = startX;
            _yLocation = startY;
            _currentLineHeight = 0;
        }

        public Point GetNextPosition(double width, double height)
        {
            // If the current line is full, then start a new line
            bool startNewLine = ((_xLocation > _startX) && (_xLocation + width > totalGridWidth));
            Point result = new Point(-10000, -10000);

            if (startNewLine)
            {
                // Example: spacing 10, startX 0, row at y 0 with tallest item 50, cursor at 700: a
                // 100x40 item goes to (0, 60), the cursor moves to 110 and the row height becomes
                // 40.
                result = new Point(_startX, (_yLocation + _currentLineHeight + _itemSpacing));
                _xLocation = (int)(_startX + width + _itemSpacing);
                _yLocation = (int)(_yLocation + _currentLineHeight + _itemSpacing);
                _currentLineHeight = height;
            }
            else
            {
                result = new Point(_xLocation, _yLocation);
                _xLocation = (int)(_xLocation + width + _itemSpacing);
                // Row height is the tallest item so far, used as the step down to the next row.
                _currentLineHeight = (height > _currentLineHeight) ? height : _currentLineHeight;
            }
            CheckMax(result, width, height);
            return result;
        }

        private void CheckMax(Point point, double width, double height)
        {
            if (point.X + width > MaxWidth)
            {
                MaxWidth = point.X + width;
            }
            // MaxHeight counts one gap below the lowest item, MaxWidth counts none.
            if (point.Y + height + _itemSpacing > MaxHeight)
            {
                MaxHeight = point.Y + height + _itemSpacing;
            }
        }
    }
}
