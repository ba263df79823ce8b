/*
 * Holds one numbered dataset of multiple-choice questions, each with a skill name, a given word,
 * the target word and three distractors.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class CognadosPracticaDatasetData
    {
        public int DatasetNum { get; set; }
        public List<CognadosPracticaQuestionData> Questions { get; set; }
    }

    public class CognadosPracticaQuestionData
    {
        public string SkillName { get; set; }
        /// <summary>
        /// Tells which language GivenWord is in; true marks it as Spanish.
        /// </summary>
        public bool IsGivenWordSpanish { get; set; }
        public string GivenWord { get; set; }
        public string TargetWord { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
        public string Distractor3 { get; set; }
    }
}
