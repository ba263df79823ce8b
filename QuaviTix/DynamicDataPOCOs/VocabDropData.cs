/*
 * Holds one dataset of vocabulary words, each with a skill name and three distractors, plus an
 * enum naming question items; the constructor starts Words empty.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class VocabDropData
    {
        public class VocabWord
        {
            public string SkillName { get; set; }
            public string Word { get; set; }
            public string Distractor1 { get; set; }
            public string Distractor2 { get; set; }
            public string Distractor3 { get; set; }
        }

        /// <summary>
        /// The item types of a question's items, as the question data numbers them.
        /// </summary>
        public enum QuestionItemType
        {
            /// <summary>
            /// Each member takes its value from the shared QuestionItemType, so casts between the
            /// two enums line up and renumbering that enum renumbers these.
            /// </summary>
            QuestionText = DynamicDataPOCOs.QuestionItemType.Question,
            PictureWord = DynamicDataPOCOs.QuestionItemType.CorrectChoice,
            Distractor = DynamicDataPOCOs.QuestionItemType.DistractorChoice
        }

        public int Dataset { get; set; }
        public List<VocabWord> Words { get; set; }

        public VocabDropData()
        {
            Words = new List<VocabWord>();
        }
    }
}
