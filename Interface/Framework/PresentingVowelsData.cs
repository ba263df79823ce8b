using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of PresentingVowels.
    /// </summary>
    public class PresentingVowelsData
    {
        public string Dataset { get; set; }
        public List<QuestionData> QuestionDatas { get; set; } = new List<QuestionData>();

        /// <summary>
        /// One section: a sound, its letter description and its words.
        /// </summary>
        public class QuestionData
        {
            public string TargetSound { get; set; }
            public string TargetLetterDescription { get; set; }
            public List<string> TargetWords { get; set; } = new List<string>();
        }
    }
}
