/*
 * Holds a list of questions, each with a dataset, skill, question text and word list; Dataset is a
 * string here.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{

    public class VocabDashDatasetData
    {
        public List<VocabDashQuestion> TheList { get; set; }
    }

    public class VocabDashQuestion
    {
        public string Dataset { get; set; }
        public string Skill { get; set; }
        public string Question { get; set; }
        public List<string> WordList { get; set; }
    }
}
