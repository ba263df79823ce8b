/*
 * Holds one numbered dataset of test words, each with a graphic name and an audio name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class PruebaDePalabrasDatasetData
    {
        public int DatasetNum { get; set; }
        public List<PruebaDePalabrasWordData> Words { get; set; }
    }

    public class PruebaDePalabrasWordData
    {
        public string Word { get; set; }
        public string Graphic { get; set; }
        public string Audio { get; set; }
    }
}
