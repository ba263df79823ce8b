/*
 * Holds one affix dataset: its word list, the prefix, root and suffix choices offered and a move
 * count. The constructor gives Words an empty list so entries can be added directly.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs{

    public class AffixActionDatasetData
    {
        public List<AffixActionWordData> Words { get; set; }
        public int Dataset { get; set; }
        public string BeltColor { get; set; }
        public string[] PrefixOptions { get; set; }
        public string[] RootOptions { get; set; }
        public string[] SuffixOptions { get; set; }
        public int AvailableMoves { get; set; }

        public AffixActionDatasetData()
        {
            Words = new List<AffixActionWordData>();
        }
    }
}
