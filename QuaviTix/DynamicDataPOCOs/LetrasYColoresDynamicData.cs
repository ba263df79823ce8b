/*
 * Holds one numbered dataset of letters, each paired with a graphic name and an audio name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class LetrasYColoresDatasetData
    {
        public int DatasetNum { get; set; }
        public List<LetrasYColoresLetterData> Letters { get; set; }
    }

    public class LetrasYColoresLetterData
    {
        public string Letter { get; set; }
        public string Graphic { get; set; }
        public string Audio { get; set; }
    }
}
