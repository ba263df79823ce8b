/*
 * Plain settable record of one practice item: the skill, the target syllable and its location, the
 * initial and shortened words with English counterparts, up to three syllables and two
 * distractors. Any string property not assigned reads null.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A word, its syllables and the word with the target syllable removed.
    /// </summary>
    public class QuitandoSilabasPracticaData
    {
        public string SkillName { get; set; }
        public string TargetSyllable { get; set; }
        public string SyllableLocation { get; set; }
        public string InitialWord { get; set; }
        public string InitialWordEng { get; set; }
        public string FirstSyllable { get; set; }
        public string SecondSyllable { get; set; }
        public string ThirdSyllable { get; set; }
        public string ShortenedWord { get; set; }
        public string ShortenedWordEng { get; set; }
        public string FirstDistractor { get; set; }
        public string SecondDistractor { get; set; }
    }
}
