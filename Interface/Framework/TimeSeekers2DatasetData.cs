/*
 * Plain settable record of one dataset: identity and grade, a sign text and an English term, words
 * to animate, and background knowledge words. It also holds a typed table of rows, a question with
 * text to highlight, a correct answer, two distractors and review items. Every list starts empty
 * rather than null.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of TimeSeekers2: the question, its table, background knowledge and review.
    /// </summary>
    public class TimeSeekers2DatasetData
    {
        public int Dataset { get; set; }
        public string DatasetName { get; set; }
        public string DatasetAbbreviation { get; set; }
        public string GradeLevel { get; set; }
        public string LeoAnimSignText { get; set; }
        public string EnglishTerm { get; set; }
        public List<string> TextToAnimate { get; set; } = new List<string>();
        /// <summary>
        /// Stored apart from TextToAnimate; nothing here keeps this count equal to that list's
        /// length.
        /// </summary>
        public int NumberOfWordsToAnimate { get; set; }
        public string BackgroundKnowledgeNeeded { get; set; }
        public List<TimeSeekers2BackgroundKnowledgeWord> BackgroundKnowledgeWords { get; set; } = new List<TimeSeekers2BackgroundKnowledgeWord>();
        public string TableType { get; set; }
        public List<TimeSeekers2TableRow> Table { get; set; } = new List<TimeSeekers2TableRow>();
        public string Question { get; set; }
        public string QuestionTextToHighlight { get; set; }
        public string CorrectAnswer { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
        /// <summary>
        /// Likewise independent of ReviewItems.Count; nothing here limits it to the list's size.
        /// </summary>
        public int NumberOfReviewItemsToDisplay { get; set; }
        public List<TimeSeekers2ReviewItem> ReviewItems { get; set; } = new List<TimeSeekers2ReviewItem>();
    }
}
