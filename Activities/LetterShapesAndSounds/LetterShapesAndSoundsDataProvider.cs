/*
 * Reads letter datasets from a dynamic data store and caches each target letter's tracing path and
 * offsets in instance dictionaries, which the lookup methods then read. For a given letter,
 * GetPracticeLettersForDataset must run before the path and offset getters return stored values;
 * until then they return empty or default results. Cross points come from a fixed table keyed by
 * letter and index, which subclasses can override.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.LetterShapesAndSounds
{
    public class LetterShapesAndSoundsDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        protected readonly Dictionary<string, List<PathInfo>> Paths = new Dictionary<string, List<PathInfo>>();
        protected readonly Dictionary<string, Point> LetterOffsets = new Dictionary<string, Point>();
        protected readonly Dictionary<string, Point> SmallLetterOffsets = new Dictionary<string, Point>();

        public LetterShapesAndSoundsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor first, so the provider field is already set when
        /// LoadJson is called on it.
        /// </summary>
        public LetterShapesAndSoundsDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public List<PathInfo> GetTracingPathForLetter(string letter)
        {
            List<PathInfo> pathInfo;
            // On a hit the cached list itself is returned. On a miss a fresh empty list is
            // returned and nothing is stored.
            return Paths.TryGetValue(letter, out pathInfo) ? pathInfo : new List<PathInfo>();
        }

        public List<string> GetPracticeLettersForDataset(int dataset)
        {
            // The dataset number is one-based, so dataset 1 reads element 0. A value of 0, or one
            // past the list's count, makes the List indexer throw.
            var datasets = _dynamicDataProvider.Get<List<LettersShapesAndSoundsDataset>>("Datasets");
            var item = datasets[dataset - 1];
            string targetLetter = item.TargetLetter.ToString(), distractor1 = item.Distractor1.ToString(), distractor2 = item.Distractor2.ToString();

            // The indexer replaces a key already present, so asking twice for the same dataset,
            // or for two datasets sharing a target letter, keeps the latest values on the same
            // provider instance.
            Paths[targetLetter] = item.Path;
            // When a dataset has no letter offset, any entry left by an earlier dataset for the
            // same letter is removed. GetLetterOffset then falls back to its default instead of
            // returning that stale point.
            if(null != item.LetterOffset)
                LetterOffsets[targetLetter] = item.LetterOffset.Value;
            else
                LetterOffsets.Remove(targetLetter);
            // Unlike the letter offset, this value is not nullable, so it is always stored and
            // overwrites any earlier entry.
            SmallLetterOffsets[targetLetter] = item.SmallLetterOffset;

            // The target letter is always first, followed by the two distractors in dataset order.
            return new List<string> { targetLetter, distractor1, distractor2 };
        }

        public Point GetLetterOffset(string letter)
        {
            Point point;
            // Letters with no stored offset get a Point built by its parameterless constructor.
            return LetterOffsets.TryGetValue(letter, out point) ? point : new Point();
        }

        public Point GetSmallLetterOffset(string letter)
        {
            Point point;
            return SmallLetterOffsets.TryGetValue(letter, out point) ? point : new Point();
        }

        /// <summary>
        /// Matching is case-sensitive, so "P" and "p" have separate entries. Only the listed letter
        /// and index pairs yield points. For example, "B" has points at indexes 1 and 2, and "s" at
        /// index 0 returns two points.
        /// </summary>
        public virtual Point[] GetAdditionalCrossPoints(string letter, int index)
        {
            Point[] finalVal = null;
            switch (letter)
            {
                case "P":
                    if (index == 1)
                        finalVal = new Point[] { new Point(290, 190) };
                    break;
                case "C":
                    if (index == 0)
                        finalVal = new Point[] { new Point(34, 244) };
                    break;
                case "B":
                    if (index == 1)
                        finalVal = new Point[] { new Point(290, 190) };
                    else if (index == 2)
                        finalVal = new Point[] { new Point(280, 410) };
                    break;
                case "R":
                    if (index == 1)
                        finalVal = new Point[] { new Point(290, 190) };
                    break;
                case "O":
                    if (index == 0)
                        finalVal = new Point[] { new Point(445, 207) };
                    break;
                case "Q":
                    if (index == 0)
                        finalVal = new Point[] { new Point(445, 207) };
                    break;
                case "a":
                    if (index == 0)
                        finalVal = new Point[] { new Point(90, 220) };
                    break;
                case "d":
                    if (index == 0)
                        finalVal = new Point[] { new Point(112, 432) };
                    break;
                case "s":
                    if (index == 0)
                        finalVal = new Point[] { new Point(59, 72), new Point(140, 222) };
                    break;
                case "p":
                    if (index == 1)
                        finalVal = new Point[] { new Point(121, 221) };
                    break;
                case "b":
                    if (index == 1)
                        finalVal = new Point[] { new Point(122, 435) };
                    break;
                case "o":
                    if (index == 0)
                        finalVal = new Point[] { new Point(203, 122) };
                    break;
                case "c":
                    if (index == 0)
                        finalVal = new Point[] { new Point(95, 220) };
                    break;
                case "e":
                    if (index == 1)
                        finalVal = new Point[] { new Point(90, 218) };
                    break;
                case "q":
                    if (index == 0)
                        finalVal = new Point[] { new Point(67, 207) };
                    else if (index == 1)
                        finalVal = new Point[] { new Point(250, 435) };
                    break;
            }

            // Unmatched pairs, such as "P" with index 0 or a letter not in the switch, get an
            // empty array instead of null, so callers can iterate without a null check.
            return finalVal ?? new Point[] { };
        }
    }
}
