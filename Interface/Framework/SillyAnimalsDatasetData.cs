/*
 * Pairs a dataset number with its questions; Questions starts as an empty list rather than null.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of SillyAnimals.
    /// </summary>
    public class SillyAnimalsDatasetData
    {
        public int Dataset { get; set; }
        public List<SillyAnimalsQuestion> Questions { get; set; } = new List<SillyAnimalsQuestion>();
    }
}
