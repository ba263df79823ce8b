/*
 * Tells whether a letter is a vowel and supplies, for certain letters and index values, extra
 * points that the base letter-shapes provider may ask an override for. The vowel check and the
 * point lookup do not depend on each other and keep no state beyond a fixed vowel array. Each
 * lookup builds a fresh array, so callers may change the result without affecting later calls.
 */
using System.Linq;
using Imagine.Activities.LetterShapesAndSounds;
using QuaviTix;
using Imagine.Interface.Framework;

namespace Imagine.Activities.LasLetrasYSusSonidos
{
    /// <summary>
    /// Extends the letter-shapes provider, so data loading comes from the base class and only the
    /// vowel check and the point override are added here.
    /// </summary>
    public class LasLetrasYSusSonidosDataProvider : LetterShapesAndSoundsDataProvider
    {
        /// <summary>
        /// Holds only the five unaccented lowercase vowels, so a letter such as 'á' is not counted
        /// as a vowel.
        /// </summary>
        private readonly char[] _vowels = {'a', 'e', 'i', 'o', 'u'};

        public LasLetrasYSusSonidosDataProvider(IDynamicDataProvider dynamicDataProvider)
            : base(dynamicDataProvider)
        {
        }

        public bool IsLetterVowel(string letter)
        {
            // Lowercasing first lets "A" and "a" both match; ToLower without arguments uses the
            // current culture.
            var check = letter.ToLower();
            // Only the first character is tested, so "ab" counts as a vowel. An empty string
            // throws IndexOutOfRangeException and null throws NullReferenceException at ToLower.
            return _vowels.Contains(check[0]);
        }

        
        /// <summary>
        /// Matching is case-sensitive on the whole string, so "B" and "b" return different points,
        /// and a letter not listed gets nothing. For example ("S", 0) yields two points, ("S", 1)
        /// yields none.
        /// </summary>
        public override Point[] GetAdditionalCrossPoints(string letter, int index)
        {
            Point[] additionalPoints = null;
            switch (letter)
            {
                case "B":
                    if (index == 1)
                        additionalPoints = new[] { new Point(29, 227) };
                    break;
                case "O":
                    if (index == 0)
                        additionalPoints = new[] { new Point(253, 484) };
                    break;
                case "o":
                    if (index == 0)
                        additionalPoints = new[] { new Point(190, 353) };
                    break;
                case "e":
                    if (index == 1)
                        additionalPoints = new[] { new Point(46, 192) };
                    break;
                case "a":
                    if (index == 0)
                        additionalPoints = new[] { new Point(324, 35) };
                    break;
                case "Q":
                    if (index == 0)
                        additionalPoints = new[] { new Point(475, 207) };
                    break;
                case "q":
                    // Here two index values each give a point, 0 and 1; any other index leaves the
                    // result null.
                    switch (index)
                    {
                        case 0:
                            additionalPoints = new[] { new Point(234, 167) };
                            break;
                        case 1:
                            additionalPoints = new[] { new Point(545, 350) };
                            break;
                    }
                    break;
                case "P":
                    if (index == 1)
                        additionalPoints = new[] { new Point(276, 134) };
                    break;
                case "p":
                    if (index == 1)
                        additionalPoints = new[] { new Point(347, 187) };
                    break;
                case "n":
                    if (index == 1)
                        additionalPoints = new[] { new Point(163, 29) };
                    break;
                case "S":
                    if (index == 0)
                        additionalPoints = new[] { new Point(164, 248), new Point(223, 451) };
                    break;
                case "s":
                    if (index == 0)
                        additionalPoints = new[] { new Point(123, 191), new Point(172, 331) };
                    break;
                case "m":
                    if (index == 1)
                        additionalPoints = new[] { new Point(163, 33), new Point(398, 34) };
                    break;
                case "t":
                    if (index == 1)
                        additionalPoints = new[] { new Point(81, 127) };
                    break;
                case "d":
                    if (index == 1)
                        additionalPoints = new[] { new Point(35, 318) };
                    break;
                case "R":
                    if (index == 1)
                        additionalPoints = new[] { new Point(277, 130) };
                    break;
                case "b":
                    if (index == 1)
                        additionalPoints = new[] { new Point(353, 325) };
                    break;
                case "g":
                    // Only index 0 gives a point; every other index falls through with no points.
                    switch (index)
                    {
                        case 0:
                            additionalPoints = new[] { new Point(305, 305) };
                            break;
                    }
                    break;
            }
            // Returns an empty array rather than null when no case matched, so callers can loop
            // over the result without a null check.
            if (additionalPoints == null)
                return new Point[0];
            return additionalPoints;
        }
    }
}
