using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of SyllableDrop.
    /// </summary>
    public class SyllableDropData
    {
        public int Dataset { get; set; }
        public List<QuestionData> QuestionDatas { get; set; } = new List<QuestionData>();

        /// <summary>
        /// One word; CorectAnswer is its syllable count and Distractors are wrong counts.
        /// </summary>
        public class QuestionData
        {
            public string TargetWord { get; set; }
            public string SkillName { get; set; }
            public int CorectAnswer { get; set; }
            public List<int> Distractors { get; set; } = new List<int>();
        }
    }
}
