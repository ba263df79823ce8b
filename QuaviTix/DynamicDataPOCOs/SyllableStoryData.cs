using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One SyllableStory dataset: an entry per story sentence, in the order read.
    /// </summary>
    public class SyllableStoryData
    {
        public SyllableStoryData()
        {
            Entries = new List<Entry>();
        }

        public int Dataset { get; set; }
        public List<Entry> Entries { get; set; }

        /// <summary>
        /// A story sentence, its target word and the word's two syllables.
        /// </summary>
        public class Entry
        {
            public string TargetSentence { get; set; }
            public string TargetWord { get; set; }
            public string FirstSyllable { get; set; }
            public string SecondSyllable { get; set; }
        }
    }
}
