/*
 * Lists a dataset's words for one grade, each with a definition, a skill name and example uses;
 * with no constructors, both lists start null.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class MatchItUpDatasetData
    {
        public int Dataset { get; set; }
        public int Grade { get; set; }
        public List<MatchItUpWord> Words { get; set; }
    }

    public class MatchItUpWord
    {
        public string Word { get; set; }
        public string WordDefinition { get; set; }
        public List<string> WordExamples { get; set; }
        public string WordSkillName { get; set; }
    }
}
