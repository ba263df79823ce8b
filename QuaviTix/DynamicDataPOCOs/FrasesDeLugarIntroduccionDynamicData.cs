/*
 * Holds one numbered dataset whose list pairs integer X and Y points with a preposition and its
 * prepositional phrase.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class FrasesDeLugarIntroduccionDatasetData
    {
        public int DatasetNum { get; set; }
        public List<FrasesDeLugarIntroduccionPreposition> CrayonPointsList { get; set; }
    }

    public class FrasesDeLugarIntroduccionPreposition
    {
        public int X { get; set; }
        public int Y { get; set; }
        public string Preposition { get; set; }
        public string PrepositionalPhrase { get; set; }
    }
}
