using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// Root data class which also is the structure of a complete dataset
    /// </summary>
    public class FixItUpDataSetData
    {
        /// <summary>
        /// Identifies which dataset this is.
        /// </summary>
        public int DataSetId { get; set; }
        public bool IsPrefix { get; set; } // True for a prefix, false for a suffix

        public string WordChopWord { get; set; } // This is with the Chop that goes into the dot on the bulletin board

        /// <summary>
        /// Zero-based, so valid values run from 0 to 9, giving ten dots in all.
        /// </summary>
        public int CorrectDotPosition { get; set; } // Index 0-9 which dot goes to the correct location in the activity
        public string TargetAffix { get; set; } // This is the main Affix on the scroll at the top of the Wordbusters activity.

        // These are all the words to be used in this scenario
        public List<FixItUpWord> WordList { get; set; }

        public string DistractionWord { get; set; } // This is the one Word from a list of self contained Words

        /// <summary>
        /// The placeholders in this text are matched by CorrectParagraphPosition on each
        /// FixItUpWord.
        /// </summary>
        public string Paragraph { get; set; } // This is the paragraph with placeholders for the correct State() positions
    }

    /// <summary>
    /// This fix up us word is the POCO for all the words in the wordList item for FixItUpDataSet
    /// </summary>
    public class FixItUpWord
    {

        /// <summary>
        /// Zero-based, from 0 to 9, selecting one placeholder in the dataset's Paragraph.
        /// </summary>
        public int CorrectParagraphPosition { get; set; } // Index 0-9 for a particular placeholder in the paragraph

        public string ContextHighlightWord { get; set; } // This is the highlighted word on the lesson scroll. Can't be the word loaded onto the paper.

        public string MainWord { get; set; } // This is the word loaded onto a piece of paper. Never includes the Affix.

        public string FullWord { get; set; } // This is the full and complete word as in a dictionary.

        /// <summary>
        /// Used only when joining the affix to the word changes the spelling.
        /// </summary>
        public string SpellingCorrection { get; set; } // This is the spelling change that occurs. Only applies when the affix/word interaction are directly effected.
    }
}
