using System.Collections.Generic;
using System.Linq;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of LetsBounce: words and their sounds.
    /// </summary>
    public class LetsBounceDataCollection
    {
        public LetsBounceDataCollection(int dataSet)
        {
            DataSet = dataSet;
        }

        public int DataSet { get; set; }
        public string DataSetName { get; set; }
        public List<LetsBounceWord> Words { get; set; } = new List<LetsBounceWord>();

        /// <summary>
        /// Complete when the set has a name and words, and every word has sounds that all have a
        /// sound and a skill name.
        /// </summary>
        public bool IsComplete()
        {
            return !string.IsNullOrEmpty(DataSetName) && Words.Count > 0 && Words.All(w => w.IsComplete());
        }

        /// <summary>
        /// A word and its sounds.
        /// </summary>
        public class LetsBounceWord
        {
            public LetsBounceWord(string word)
            {
                Word = word;
            }

            public string Word { get; set; }
            public List<LetsBounceSound> Sounds { get; set; } = new List<LetsBounceSound>();

            public bool IsComplete()
            {
                return !string.IsNullOrEmpty(Word) && Sounds.Count > 0 && Sounds.All(s => !string.IsNullOrEmpty(s.Sound) && !string.IsNullOrEmpty(s.SkillName));
            }

            /// <summary>
            /// One sound of the word and its skill.
            /// </summary>
            public class LetsBounceSound
            {
                public string Sound { get; set; }
                public string SkillName { get; set; }
            }
        }
    }
}
