namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A target word and syllable with three distractors.
    /// </summary>
    public class SilabasRepasoTargetData
    {
        public string SkillName { get; set; }
        public string TargetSyllable { get; set; }
        public string SyllableLocation { get; set; }
        public string TargetWord { get; set; }
        public string DistractorOne { get; set; }
        public string DistractorTwo { get; set; }
        public string DistractorThree { get; set; }
    }
}
