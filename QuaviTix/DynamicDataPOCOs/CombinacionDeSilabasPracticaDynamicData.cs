/*
 * Holds one numbered dataset of practice words, each with a skill name, a target word, a syllable
 * count and syllable slots One to Four.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class CombinacionDeSilabasPracticaDatasetData
    {
        public int DatasetNum { get; set; }
        public List<CombinacionDeSilabasPracticaWordData> Words { get; set; }
    }

    public class CombinacionDeSilabasPracticaWordData
    {
        public string SkillName { get; set; }
        public string TargetWord { get; set; }
        /// <summary>
        /// Nothing here checks this count against how many of One to Four are set.
        /// </summary>
        public int NumOfSyllables { get; set; }
        public string One { get; set; }
        public string Two { get; set; }
        public string Three { get; set; }
        public string Four { get; set; }
    }
}
