/*
 * Holds one numbered dataset of words, each paired with a graphic name and an audio name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class JuegoDePalabrasDatasetData
    {
        public int DatasetNum { get; set; }
        public List<JuegoDePalabrasWordData> Words { get; set; }
    }

    public class JuegoDePalabrasWordData
    {
        public string Word { get; set; }
        public string Graphic { get; set; }
        public string Audio { get; set; }
    }
}
