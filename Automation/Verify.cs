using System.Collections.Generic;
using QuaviTix;

namespace Imagine.Automation
{
	public class Verify
	{
		/// <summary>
		/// Only X is checked. Any decrease in X means "bounce". Otherwise the path is cut into
		/// three equal spans and the ratios of X progress between them are compared against 0.5.
		/// </summary>
		public static string VerifyMovement(List<Point> points)
		{
			double prevPoint = 0;
			var isBounce = false;
			var isSlide = false;
			var isMove = false;

			foreach (var point in points)
			{
				if (point.X < prevPoint)
				{
					isBounce = true;
					break;
				}
				prevPoint = point.X;
			}

			if (!isBounce && points.Count >= 4)
			{
				isSlide = true;
				isMove = true;

				// Split into three parts
				var num = points.Count - 1;
				// Each span holds (Count-1)/3 points. With fewer than 4 points the spans would be empty,
				// so such paths skip this block and are reported as junk.
				var numList = num / 3;

				var point1 = points.GetRange(0, numList);
				var point2 = points.GetRange(numList, numList);
				var point3 = points.GetRange(numList * 2, numList);

				// Difference
				var diff1 = point1[point1.Count - 1].X - point1[0].X;
				var diff2 = point2[point2.Count - 1].X - point2[0].X;
				var diff3 = point3[point3.Count - 1].X - point3[0].X;

				// Sliding is fast, then slow, then very slow.
				if (System.Math.Abs(diff2/diff1) < 0 && System.Math.Abs(diff3/diff2) < 0)
				{
					// set all to false
					isMove = false;
					isSlide = false;
				}
				else if ((diff2 / diff1) < .5 && (diff3 / diff2) < .5)
				{
					// movement is slow then very slow
					isMove = false;
				}
				else if ((diff2 / diff1) > .5 && (diff3 / diff2) > .5)
				{
					isSlide = false;
				}
				else
				{
					// set all to false
					isMove = false;
					isSlide = false;
				}
			}

			// If Bounce
			string movement;
			if (isBounce) { movement = "bounce"; }
			else if (isMove) { movement = "move"; }
			else if (isSlide) { movement = "slide"; }
			else { movement = "junk"; }
			return movement;
		}
	}
}
