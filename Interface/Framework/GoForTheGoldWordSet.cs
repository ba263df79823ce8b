namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A target word T with two distractors D1 and D2.
    /// </summary>
    public class GoForTheGoldWordSet
    {
        public GoForTheGoldWordSet()
        {
        }

        public GoForTheGoldWordSet(string t, string d1, string d2)
        {
            T = t;
            D1 = d1;
            D2 = d2;
        }

        public string T { get; set; }
        public string D1 { get; set; }
        public string D2 { get; set; }
    }
}
