/*
 * Holds the background graphics for the first page and for the two-page spread.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Passage
{
	public class PassageGraphics
	{
		public IGraphic FirstPageBkgd { get; set; }
		public IGraphic TwoPageBkgd { get; set; }
	}
}
