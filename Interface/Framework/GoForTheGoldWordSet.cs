namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A target word T with two distractors D1 and D2.
    /// </summary>
    public class GoForTheGoldWordSet
    {
        public string T { get; set; }
        public string D1 { get; set; }
        public string D2 { get; set; }
    }
}
