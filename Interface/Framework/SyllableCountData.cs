using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of SyllableCount.
    /// </summary>
    public class SyllableCountData
    {
        public int Dataset { get; set; }
        public List<QuestionData> QuestionDatas { get; set; } = new List<QuestionData>();

        /// <summary>
        /// One word; CorectAnswer is its syllable count.
        /// </summary>
        public class QuestionData
        {
            public string Word { get; set; }
            public string SkillName { get; set; }
            public int CorectAnswer { get; set; }
            public bool IsDemo { get; set; }
            public bool ShowText { get; set; }
            public List<string> SyllableTexts { get; set; } = new List<string>();
        }
    }
}
