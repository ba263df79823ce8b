/*
 * Holds one numbered dataset of syllables, each paired with an audio name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class VelosilabasDatasetData
    {
        public int DatasetNum { get; set; }
        public List<VelosilabasSyllableData> Syllables { get; set; }
    }

    public class VelosilabasSyllableData
    {
        public string Syllable { get; set; }
        public string Audio { get; set; }
    }
}
