/*
 * Holds one numbered dataset for a target letter with two lists: words to record, each a single
 * word, and words given with a form lacking the target and the correct second letter.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class GrabasilabasDatasetData
    {
        public int DatasetNum { get; set; }
        public string TargetLetter { get; set; }
        public List<GrabasilabasWordsToRecordData> WordsToRecord { get; set; }
        public List<GrabasilabasWordData> Words { get; set; }
    }

    public class GrabasilabasWordData
    {
        public string Word { get; set; }
        public string WordWithoutTarget { get; set; }
        public string CorrectSecondLetter { get; set; }
    }

    public class GrabasilabasWordsToRecordData
    {
        public string Word { get; set; }
    }
}
