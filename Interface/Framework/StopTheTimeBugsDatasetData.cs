using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of StopTheTimeBugs: its questions and how they are shown.
    /// </summary>
    public class StopTheTimeBugsDatasetData
    {
        public int Dataset { get; set; }
        public string TargetSkill { get; set; }
        public int NumberOfQuestions { get; set; }
        public int QuestionMode { get; set; }
        public bool HasQuestionIcons { get; set; }
        public string ReviewHeaderLeft { get; set; }
        public string ReviewHeaderRight { get; set; }
        public List<StopTheTimeBugsQuestionData> Questions { get; set; } = new List<StopTheTimeBugsQuestionData>();
    }
}
