/*
 * Describes one numbered letter set: a target letter with its audio and four distractor letters,
 * all strings that start null.
 */
namespace QuaviTix.DynamicDataPOCOs
{
    public class UnderwaterAdventureLetterSetData
    {
        public int LetterSetNum { get; set; }
        public string TargetLetter { get; set; }
        public string TargetAudio { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
        public string Distractor3 { get; set; }
        public string Distractor4 { get; set; }
    }
}
