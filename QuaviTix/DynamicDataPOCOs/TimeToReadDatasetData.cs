/*
 * Holds one reading passage dataset: its grade, passage type and difficulty, a title that can be
 * flagged as omitted, the pages as strings and the glossary words. GlossaryWords holds plain
 * strings rather than GlossaryWord objects; GlossaryWord separately pairs a word and its in-text
 * form with a definition and audio names.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class TimeToReadDatasetData
    {
        public int Dataset { get; set; }
        public int Grade { get; set; }
        public PassageType PassageType { get; set; }
        public PassageDifficulty PassageDifficulty { get; set; }
        public bool OmitTitle { get; set; }
        public string Title { get; set; }
        public List<string> Pages { get; set; }
        public List<string> GlossaryWords { get; set; }

        public TimeToReadDatasetData()
        {
            Pages = new List<string>();
            GlossaryWords = new List<string>();
        }
    }

    public class GlossaryWord
    {
        public int Index { get; set; }
        public string WordString { get; set; }
        public string WordInTextString { get; set; }
        public string DefString { get; set; }
        public string WordAudio { get; set; }
        public string DefAudio { get; set; }
    }
}
