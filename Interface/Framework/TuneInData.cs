/*
 * Holds one dataset number and its questions; QuestionDatas starts empty. Each nested QuestionData
 * is a plain settable record of dataset name, grade, skill, question type, question text and
 * question word, important words, a correct answer, three distractors and feedback for the first
 * incorrect answer. Its strings are null until set.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of TuneIn.
    /// </summary>
    public class TuneInData
    {
        public int Dataset { get; set; }
        public List<QuestionData> QuestionDatas { get; set; } = new List<QuestionData>();

        /// <summary>
        /// One question.
        /// </summary>
        public class QuestionData
        {
            public string DatasetName { get; set; }
            public int Grade { get; set; }
            public string SkillName { get; set; }
            public string QuestionType { get; set; }
            public string Question { get; set; }
            public string QuestionWord { get; set; }
            public string ImportantWords { get; set; }
            public string CorrectAnswer { get; set; }
            public string Distractor1 { get; set; }
            public string Distractor2 { get; set; }
            public string Distractor3 { get; set; }
            public string FirstIncorrectFeedback { get; set; }
        }
    }
}
