/*
 * Holds one numbered dataset for a target letter, listing target words that are each paired with a
 * vowel and a syllable.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {
    public class ReboteDeSilabasDatasetData {
        public int DatasetNum { get; set; }
        public string TargetLetter { get; set; }
        public List<ReboteDeSilabasWordData> Words { get; set; }
    }

    public class ReboteDeSilabasWordData {
        public string TargetWord { get; set; }
        public string Vowel { get; set; }
        public string Syllable { get; set; }
    }
}
