/*
 * Shared colours, Z layers (background 1, banner 2, letter 3), banner padding and a 15*1000 =
 * 15000 timeout for the placement-test activities.
 */
using QuaviTix;

namespace Imagine.Activities.PreAndPlacementTest
{
	public static class PPUTCommon
	{
		public static readonly Color COLOR_LETTER = Colors.White;
		public static readonly Color COLOR_BG = Colors.White;
		public static readonly Color COLOR_BANNER = Colors.Purple;
		public static readonly Color COLOR_BANNER_HI = Colors.MediumPurple;

		public const int Z_BG = 1;
		public const int Z_BANNER = 2;
		public const int Z_LETTER = 3;

		public const int BANNER_PADDING = 20;

		public const int TIMEOUT_INTERVAL = 15*1000;
	}
}
