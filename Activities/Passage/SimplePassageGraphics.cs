/*
 * Adds a right corner curl and its highlight to the passage backgrounds.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Passage
{
	public class SimplePassageGraphics : PassageGraphics
	{
		public IGraphic RightCornerCurl { get; set; }

		public IGraphic RightCornerHighlight { get; set; }
	}
}
