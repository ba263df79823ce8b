/*
 * Lists words, each with a word type and a sentence; Words stays null until assigned.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class WordVideosDataSetData
    {
        public List<WordVideosData> Words { get; set; }
    }
    public class WordVideosData
    {
        public string Word { get; set; }
        public string WordType { get; set; }
        public string Sentence { get; set; }
    }
}
