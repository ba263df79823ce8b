/*
 * Holds the number of one MyWordBook dataset and its word book entries.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of MyWordBook.
    /// </summary>
    public class MyWordBookDatasetData
    {
        public int Dataset { get; set; }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public List<MyWordBookData> MyWordBookDatas { get; set; } = new List<MyWordBookData>();
    }
}
