/*
 * Holds fixed coordinates for the affix activity's icons and popup box, and each instance gets its
 * own arrays. Many positions are written as a base value plus or minus an adjustment, so every
 * Point is worked out when the instance is created.
 */
using QuaviTix;

namespace Imagine.Activities.AffixAction
{
    public class AffixActionPoints
    {
        /// <summary>
        /// Eight points on one row: x steps by 71 from 52 to 549, and y is 8 - 55 = -47 for each
        /// point.
        /// </summary>
        public Point[] DisplayActionIconPoints = new[]
                                                     {
                                                         new Point(51 + 1, 8 - 55),
                                                         new Point(122 + 1, 8 - 55),
                                                         new Point(193 + 1, 8 - 55),
                                                         new Point(264 + 1, 8 - 55),
                                                         new Point(335 + 1, 8 - 55),
                                                         new Point(406 + 1, 8 - 55),
                                                         new Point(477 + 1, 8 - 55),
                                                         new Point(548 + 1, 8 - 55),
                                                     };

        /// <summary>
        /// Eight points in one column at x = 18. Here y runs from 117 - 55 = 62 to 465 - 55 = 410,
        /// in steps of 49 or 50.
        /// </summary>
        public Point[] MiniActionIconPoints = new[]
                                                  {
                                                      new Point(17 + 1, 117 - 55),
                                                      new Point(17 + 1, 167 - 55),
                                                      new Point(17 + 1, 216 - 55),
                                                      new Point(17 + 1, 266 - 55),
                                                      new Point(17 + 1, 316 - 55),
                                                      new Point(17 + 1, 366 - 55),
                                                      new Point(17 + 1, 415 - 55),
                                                      new Point(17 + 1, 465 - 55),
                                                  };

        /// <summary>
        /// Fourteen points in two columns of seven. The first seven have x = 27 and the rest have x
        /// = 80, and each column repeats the same y values, from 27 to 415.
        /// </summary>
        public Point[] ActionIconPoints = new[]
                                              {
                                                  new Point(26 + 1, 27), new Point(26 + 1, 92), new Point(26 + 1, 156),
                                                  new Point(26 + 1, 221), new Point(26 + 1, 286),
                                                  new Point(26 + 1, 350), new Point(26 + 1, 415),
                                                  new Point(80, 27), new Point(80, 92), new Point(80, 156),
                                                  new Point(80, 221), new Point(80, 286),
                                                  new Point(80, 350), new Point(80, 415), 
                                              };

        /// <summary>
        /// The hidden point differs from the initial one only in y, 0 - 517 = -517, with x kept at
        /// 52 in both.
        /// </summary>
        public Point PopupBoxHiddenPoint = new Point(52, 0 - 517);
        public Point PopupBoxInitialPoint = new Point(52, 0);
    }
}
