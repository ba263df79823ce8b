using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Listen Up dataset: a number and its questions. The list is not initialised here.
    /// </summary>
    public class ListenUpDataPOCOs
    {
        public int Dataset { get; set; }
        public List<ListenUpQuestionData> QuestionData { get; set; }
    }

    /// <summary>
    /// One question with its answer and distractors. Empty strings, not nulls, mark the fields that
    /// a dataset leaves unused.
    /// </summary>
    public class ListenUpQuestionData
    {
        public int QuestionNum { get; set; } 
        public string QuestionText { get; set; } 
        public string AnswerText { get; set; } 
        public string DistractorOne { get; set; } 
        public string DistractorTwo { get; set; } // This is an empty string in datasets 9-12 (where there are only two distractors)
        public string PassInfo { get; set; } // This is an empty string in dataset 4 (where there are no passes to report)
    }
}
