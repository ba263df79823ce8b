/*
 * Plain settable record of one question: its number, its text and a part of it, the correct answer
 * and one distractor, and the correct feedback text and a part of that.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One StopTheTimeBugs question.
    /// </summary>
    public class StopTheTimeBugsQuestionData
    {
        public int QuestionNum { get; set; }
        public string Question { get; set; }
        public string PartOfQuestion { get; set; }
        public string CorrectAnswer { get; set; }
        public string Distractor { get; set; }
        public string CorrectFeedbackText { get; set; }
        public string PartOfCorrect { get; set; }
    }
}
