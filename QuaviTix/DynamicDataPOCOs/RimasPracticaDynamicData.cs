/*
 * Holds one numbered dataset of rhyme items, each with a skill name plus a rhyme, its match and
 * two distractors, every one paired with English text.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {
    public class RimasPracticaDatasetData {
        public int DatasetNum { get; set; }
        public List<RimasPracticaData> Data { get; set; }

        /// <summary>
        /// Data starts empty, so items can be added without a null check.
        /// </summary>
        public RimasPracticaDatasetData() {
            Data = new List<RimasPracticaData>();
        }
    }

    public class RimasPracticaData {
        public string SkillName { get; set; }
        public string Rhyme { get; set; }
        public string RhymeEng { get; set; }
        public string Match { get; set; }
        public string MatchEng { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor1Eng { get; set; }
        public string Distractor2 { get; set; }
        public string Distractor2Eng { get; set; }
    }
}
