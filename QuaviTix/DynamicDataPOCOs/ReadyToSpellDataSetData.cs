/*
 * Holds one level's spelling words, each a row of string fields that include several audio names,
 * the previous target word and a word family. With no constructor, Words stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class ReadyToSpellDataSetData
    {
        //Please note that a Dataset is like a level. This is populated from the level spreadsheet.
        public List<ReadyToSpellData> Words { get; set; }
    }

    public class ReadyToSpellData
    {
        public string TargetWord { get; set; }
        public string SkillName { get; set; }
        public string TargetAudio { get; set; }
        public string Letters { get; set; }
        public string FirstWordInstruction { get; set; }
        public string StretchAudio { get; set; }
        public string PreviousTargetWord { get; set; }
        public string WordFamily { get; set; } 
        public string ReminderAudio { get; set; }
        public string FeedbackAudio { get; set; }
        public string WordFamilyPrefixOrSuffix { get; set; } 
    }
}
