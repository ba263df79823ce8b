/*
 * Holds a location, width, font size and color, set together through the constructor; the public
 * setters still allow later changes.
 */
using QuaviTix;

namespace Imagine.Activities.IntroToLiteralQuestions
{
	public class BookTextOptions
	{
		public Point Location { get; set; }
		public int Width { get; set; }
		public int FontSize { get; set; }
		public Color Color { get; set; }

		public BookTextOptions(Point location, int width, int fontSize, Color color)
		{
			Location = location;
			Width = width;
			FontSize = fontSize;
			Color = color;
		}
	}
}
