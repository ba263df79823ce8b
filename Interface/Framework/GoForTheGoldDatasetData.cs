/*
 * Holds the number of one GoForTheGold dataset and its word sets.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of GoForTheGold.
    /// </summary>
    public class GoForTheGoldDatasetData
    {
        public int DS { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<GoForTheGoldWordSet> WordSets { get; set; } = new List<GoForTheGoldWordSet>();
    }
}
