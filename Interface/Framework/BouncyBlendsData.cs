using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of BouncyBlends.
    /// </summary>
    public class BouncyBlendsData
    {
        public int Dataset { get; set; }
        public List<QuestionData> Questions { get; set; } = new List<QuestionData>();

        /// <summary>
        /// One question and its timing.
        /// </summary>
        public class QuestionData
        {
            public string TargetWord { get; set; }
            public string Skill { get; set; }
            public List<string> Distractors { get; set; } = new List<string>();
            public TimeData TimeData { get; set; } = new TimeData();
        }

        /// <summary>
        /// Timing of a question, in milliseconds.
        /// </summary>
        public class TimeData
        {
            public int Start { get; set; }
            public int Min { get; set; }
            public int Max { get; set; }
            public int Adjustment { get; set; }
            public int AdjustmentFrequency { get; set; }
        }
    }
}
