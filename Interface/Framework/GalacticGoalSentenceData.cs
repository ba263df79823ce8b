/*
 * Holds the strings for one sentence item: the target word, the correct answer, two distractors,
 * and the full and cloze sentences, each paired with an audio name.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One GalacticGoal sentence, with its choices and audio.
    /// </summary>
    public class GalacticGoalSentenceData
    {
        public string TargetWord { get; set; }
        public string TargetWordAudio { get; set; }
        public string Correct { get; set; }
        public string CorrectAudio { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor1Audio { get; set; }
        public string Distractor2 { get; set; }
        public string Distractor2Audio { get; set; }
        public string FullSentence { get; set; }
        public string FullSentenceAudio { get; set; }
        public string ClozeSentence { get; set; }
        public string ClozeSentenceAudio { get; set; }
        /// <summary>
        /// The reminder video and its still image are the only fields without an audio partner.
        /// </summary>
        public string ReminderVideo { get; set; }
        public string ReminderVideoStill { get; set; }
    }
}
