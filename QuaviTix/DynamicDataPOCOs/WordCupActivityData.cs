/*
 * Holds an activity's list of datasets. Each dataset has a number, one model question and a list
 * of questions. Every question gives a number, a target, two distractors and a sentence with a
 * blank plus a redo version.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
	public class WordCupActivityData
	{
	    public List<WordCupDataSetData> DataSets { get; set; }
	}

    public class WordCupDataSetData
    {
        public int Dataset { get; set; }
        public WordCupQuestionData ModelQuestion { get; set; }
        public List<WordCupQuestionData> Questions { get; set; }
	}

    public class WordCupQuestionData
    {
        public int QuestionNumber { get; set; }
        public string Target { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
        public string SentenceWithBlank { get; set; }
        public string RedoSentenceWithBlank { get; set; }
	}
}
