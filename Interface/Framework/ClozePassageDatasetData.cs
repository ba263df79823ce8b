using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of ClozePassage: a passage with its blanks.
    /// </summary>
    public class ClozePassageDatasetData
    {
        public string Title { get; set; }
        public string Passage { get; set; }
        public List<ClozePassageOptionsData> ItemInfo { get; set; } = new List<ClozePassageOptionsData>();
    }
}
