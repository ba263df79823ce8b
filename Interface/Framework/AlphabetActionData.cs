/*
 * Holds an intro word, X and Y values for the upper and lower cases, and the target words for one
 * dataset.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of AlphabetAction.
    /// </summary>
    public class AlphabetActionData
    {
        public int Dataset { get; set; }
        public string IntroWord { get; set; }
        public int UpperX { get; set; }
        public int UpperY { get; set; }
        public int LowerX { get; set; }
        public int LowerY { get; set; }
        /// <summary>
        /// Starts as an empty list and is null only if a caller assigns null.
        /// </summary>
        public List<AA_TargetData> TargetWords { get; set; } = new List<AA_TargetData>();
    }
}
