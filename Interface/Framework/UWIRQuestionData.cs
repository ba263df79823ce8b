using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One UWIR question: its answers, the feedback to give after each wrong answer and the
    /// pages to show as feedback.
    /// </summary>
    public class UWIRQuestionData
    {
        public string Type { get; set; }
        public string Skill { get; set; }
        public string Question { get; set; }
        public string StubQuestion { get; set; }
        public List<string> Answers { get; set; }
        public bool ShuffleAnswers { get; set; }
        public bool PlaysQaAudio { get; set; }
        public bool HasGraphicOrganizer { get; set; }
        public string GlossaryWord { get; set; }
        public int GlossaryWordBox { get; set; }
        public FeedbackType Summary { get; set; }
        public FeedbackType Fb1 { get; set; }
        public FeedbackType Fb2 { get; set; }
        public FeedbackType Fb3 { get; set; }
        public int PageLimit { get; set; }
        public List<string> HighlightOnFb { get; set; }
        public List<UWIRFeedbackPage> IncorrectPages { get; set; }
    }
}
