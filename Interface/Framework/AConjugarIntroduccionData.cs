namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A verb to conjugate: pronoun, stem and ending.
    /// </summary>
    public class AConjugarIntroduccionData
    {
        public string SkillName { get; set; }
        public string TargetVerb { get; set; }
        public string Pronoun { get; set; }
        public string Stem { get; set; }
        public string Ending { get; set; }
    }
}
