using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of ExcellentEditor.
    /// </summary>
    public class ExcellentEditorData
    {
        public int Dataset { get; set; }
        public List<QuestionData> QuestionDatas { get; set; } = new List<QuestionData>();

        /// <summary>
        /// One question: a fun fact and up to two mistakes with their fixes and feedback.
        /// </summary>
        public class QuestionData
        {
            public string FunFact { get; set; }
            public string FunFactImage1 { get; set; }
            public string FunFactImage2 { get; set; }
            public string Mistake1Type { get; set; }
            public string Mistake1Skill { get; set; }
            public string Mistake1Fix { get; set; }
            public string Mistake1AudioFeedback { get; set; }
            public string Mistake1VideoFeedback { get; set; }
            public string Mistake2Type { get; set; }
            public string Mistake2Skill { get; set; }
            public string Mistake2Fix { get; set; }
            public string Mistake2AudioFeedback { get; set; }
            public string Mistake2VideoFeedback { get; set; }
        }
    }
}
