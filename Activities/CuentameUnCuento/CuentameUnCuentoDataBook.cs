/*
 * Maps a book number from 1 to 21 to a fixed list of three points built from hard-coded integer
 * pairs. Any other number yields null, so callers must check the result before indexing into it.
 */
namespace Imagine.Activities.CuentameUnCuento
{
	using System.Collections.Generic;
	using QuaviTix;

	public partial class CuentameUnCuentoDataBook
	{
		/// <summary>
		/// Each call builds a new list, so a caller can change the returned list without affecting
		/// later calls. In every numbered case the list holds exactly three points, and the third
		/// is always (0, 0).
		/// </summary>
		public static List<Point> GetCoverItemLocs(int bookNumber)
		{
			// Only 1 through 21 have entries. For example, bookNumber 3 returns (60, 14), (242,
			// 531), (0, 0) in that order.
			switch (bookNumber)
			{
				case 1:
					return new List<Point> { new Point(61, 6), new Point(28, 404), new Point(0, 0) };
				case 2:
					return new List<Point> { new Point(32, 80), new Point(101, 291), new Point(0, 0) };
				case 3:
					return new List<Point> { new Point(60, 14), new Point(242, 531), new Point(0, 0) };
				case 4:
					return new List<Point> { new Point(68, 34), new Point(102, 191), new Point(0, 0) };
				case 5:
					return new List<Point> { new Point(30, 40), new Point(400, 159), new Point(0, 0) };
				case 6:
					return new List<Point> { new Point(0, 16), new Point(0, 493), new Point(0, 0) };
				case 7:
					return new List<Point> { new Point(101, 452), new Point(268, 502), new Point(0, 0) };
				case 8:
					return new List<Point> { new Point(27, 37), new Point(7, 524), new Point(0, 0) };
				case 9:
					return new List<Point> { new Point(0, 259), new Point(58, 365), new Point(0, 0) };
				case 10:
					return new List<Point> { new Point(0, 380), new Point(367, 518), new Point(0, 0) };
				case 11:
					return new List<Point> { new Point(322, 193), new Point(312, 409), new Point(0, 0) };
				case 12:
					return new List<Point> { new Point(459, 108), new Point(464, 384), new Point(0, 0) };
				case 13:
					return new List<Point> { new Point(120, 325), new Point(135, 475), new Point(0, 0) };
				case 14:
					return new List<Point> { new Point(249, 364), new Point(50, 489), new Point(0, 0) };
				case 15:
					return new List<Point> { new Point(219, 382), new Point(175, 530), new Point(0, 0) };
				case 16:
					return new List<Point> { new Point(100, 382), new Point(200, 489), new Point(0, 0) };
				case 17:
					return new List<Point> { new Point(375, 62), new Point(459, 436), new Point(0, 0) };
				case 18:
					return new List<Point> { new Point(77, 27), new Point(512, 520), new Point(0, 0) };
				case 19:
					return new List<Point> { new Point(101, 16), new Point(211, 105), new Point(0, 0) };
				case 20:
					return new List<Point> { new Point(68, 9), new Point(534, 313), new Point(0, 0) };
				case 21:
					return new List<Point> { new Point(105, 14), new Point(328, 510), new Point(0, 0) };
				// Zero, negative numbers and anything above 21 all land here. Null is the only
				// result for them: there is no empty list and no exception.
				default:
					return null;
			}
		}
	}
}
