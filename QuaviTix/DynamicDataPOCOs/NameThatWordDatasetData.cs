using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Name That Word dataset; Words stays null until it is assigned.
    /// </summary>
    public class NameThatWordDatasetData
    {
        //Please note that a Dataset is like a level. This is populated from the level spreadsheet.
        public List<NameThatWordData> Words { get; set; }
    }
    /// <summary>
    /// A target with exactly three distractors.
    /// </summary>
    public class NameThatWordData
    {
        public string Target { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
        public string Distractor3 { get; set; }
    }
}
