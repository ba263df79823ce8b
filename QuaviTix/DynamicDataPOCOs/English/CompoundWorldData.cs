/*
 * Holds one compound-word dataset as a list of questions, each with a target sentence and word,
 * its two base words, a question form, a correct answer and distractors.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs.English
{
    public class CompoundWorldData
    {
        public class QuestionData
        {
            public string SkillName1 { get; set; }            
            public string SkillName2 { get; set; }
            public string SkillName3 { get; set; }
            public string TargetSentence { get; set; }
            public string TargetWord { get; set; }
            public string TargetBaseWord1 { get; set; }
            public string TargetBaseWord2 { get; set; }
            public string QuestionForm { get; set; }
            public string CorrectAnswer { get; set; }
            public List<string> Distractors { get; set; }
            public string TargetWordIs { get; set; }

            public QuestionData()
            {
                // Starts empty so distractors can be appended without a null check.
                Distractors = new List<string>();
            }
        }

        public int Dataset { get; set; }
        /// <summary>
        /// The private setter keeps the list created in the constructor, so callers fill that list
        /// rather than replace it.
        /// </summary>
        public List<QuestionData> QuestionDatas { get; private set; }

        public CompoundWorldData()
        {
            QuestionDatas = new List<QuestionData>();
        }

    }
}
