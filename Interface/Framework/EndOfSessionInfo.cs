namespace Imagine.Interface.Framework
{
    /// <summary>
    /// What the end-of-session screen shows and reports: why the session ended, the bits earned by
    /// colour, and the counts of activities completed, words learned, books read and skills earned.
    /// </summary>
    public class EndOfSessionInfo
    {
        public SessionEndingStatus EndReason { get; set; }

        public int TotalBits { get; set; }
        public int GreenBits { get; set; }
        public int YellowBits { get; set; }
        public int RedBits { get; set; }
        public int BlueBits { get; set; }

        public int ActivitiesCompleted { get; set; }
        public int WordsLearned { get; set; }
        public int BooksRead { get; set; }
        public int SkillsEarned { get; private set; }

        /// <summary>
        /// Counts one more skill earned in this session.
        /// </summary>
        public void SkillEarned()
        {
            SkillsEarned++;
        }
    }
}
