/*
 * Holds the state of one board tile: a plain graphic and a target graphic, an index, a position,
 * and lock and blackout flags.
 */
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.AlphabetBlackout
{
	public class Tile
	{
		public IGraphic TileNormal { get; set; }
		public IGraphic TileWithTarget { get; set; }
		public int Index { get; set; }
		public bool Locked { get; set; }
		public bool IsBlackedOut { get; set; }
		public string TileText { get; set; }
		public Point OrigLocation { get; set; }

		public bool IsFlipping
		{
			get
			{
				// A graphic shorter than its natural height counts as mid-flip, and either graphic
				// is enough.
				return this.TileWithTarget.Height < this.TileWithTarget.NaturalHeight
					   || this.TileNormal.Height < this.TileNormal.NaturalHeight;
			}
		}
	}
}
