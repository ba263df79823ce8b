namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One response to a question: which question, which attempt, and the response given.
    /// </summary>
    public class ActivityQuestionInfo
    {
        public ActivityQuestionInfo()
        {
        }

        public ActivityQuestionInfo(short attemptNumber, short questionNumber, short response)
        {
            AttemptNumber = attemptNumber;
            QuestionNumber = questionNumber;
            Response = response;
        }

        public short QuestionNumber { get; set; }
        public short AttemptNumber { get; set; }
        public short Response { get; set; }
    }
}
