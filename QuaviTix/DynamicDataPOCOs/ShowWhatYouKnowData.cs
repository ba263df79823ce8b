using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Show What You Know dataset. Words stays null until it is assigned.
    /// </summary>
    public class ShowWhatYouKnowDataSetData
    {

        //Please note that a Dataset is like a level. This is populated from the level spreadsheet.
        public List<ShowWhatYouKnowData> Words { get; set; }
    }

    /// <summary>
    /// A target word with its skill and exactly two distractors.
    /// </summary>
    public class ShowWhatYouKnowData
    {
        public string TargetWord { get; set; }
        public string Skill { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }

    }
}
