/*
 * Holds a list of target words, each with syllables, three distractors and a sentence. Commercial
 * is a nullable int, so a missing value stays null rather than 0.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class MegaMazelsDataSetData
    {
        public List<MegaMazelsData> Words { get; set; }
    }

    public class MegaMazelsData
    {
        public string TargetWord { get; set; }
        public string Syllables { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
        public string Distractor3 { get; set; }
        public string Sentence { get; set; }
        public int? Commercial { get; set; }
    }
}
