/*
 * Plain settable record of one practice item: the skill, the target phoneme and its location, the
 * initial and shortened words with English counterparts, up to four phonemes and two distractors.
 * Any string property not assigned reads null.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A word, its phonemes and the word with the target phoneme removed.
    /// </summary>
    public class QuitandoSonidosPracticaData
    {
        public string SkillName { get; set; }
        public string TargetPhoneme { get; set; }
        public string PhonemeLocation { get; set; }
        public string InitialWord { get; set; }
        public string InitialWordEng { get; set; }
        public string FirstPhoneme { get; set; }
        public string SecondPhoneme { get; set; }
        public string ThirdPhoneme { get; set; }
        public string FourthPhoneme { get; set; }
        public string ShortenedWord { get; set; }
        public string ShortenedWordEng { get; set; }
        public string FirstDistractor { get; set; }
        public string SecondDistractor { get; set; }
    }
}
