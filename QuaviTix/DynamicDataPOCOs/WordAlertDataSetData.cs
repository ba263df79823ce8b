/*
 * Lists words, each with its part of speech and definition; Words stays null until assigned.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class WordAlertDataSetData
    {
        public List<WordAlertData> Words { get; set; }
    }
    public class WordAlertData
    {
        public string Word { get; set; }
        public string PartOfSpeech { get; set; }
        public string Definition { get; set; }
    }
}
