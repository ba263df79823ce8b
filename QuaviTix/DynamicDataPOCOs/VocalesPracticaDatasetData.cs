/*
 * Holds one vowel practice dataset as questions, each with a word, its target vowel and two
 * distractors.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class VocalesPracticaDatasetData
    {
        public int DatasetNum { get; set; }
        public List<VocalesPracticaQuestionData> Questions { get; set; }
    }

    public class VocalesPracticaQuestionData
    {
        public string SkillName { get; set; }
        public string Word { get; set; }
        public string TargetVowel { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
    }
}
