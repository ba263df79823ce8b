/*
 * Adds a left corner curl and its highlight to the simple passage graphics.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Passage
{
	public class ReadablePassageGraphics : SimplePassageGraphics
	{
		public IGraphic LeftCornerCurl { get; set; }

		public IGraphic LeftCornerHighlight { get; set; }
	}
}
