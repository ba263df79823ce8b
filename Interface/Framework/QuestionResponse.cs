namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One response to a question as sent with a completed activity.
    /// </summary>
    public class QuestionResponse
    {
        public short QuestionNumber { get; set; }
        public short AttemptNumber { get; set; }
        public short ResponseNumber { get; set; }
        public string ProductVersion { get; set; }
    }
}
