/*
 * Holds a fable or folktale dataset: a list of numbered pages, each with text and a move-on flag,
 * and one question with a correct answer and three distractors.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class IntroToFablesAndFolktalesData
    {
        public class QuestionData
        {
            public string Question { get; set; }
            public string CorrectAnswer { get; set; }
            public string Distractor1 { get; set; }
            public string Distractor2 { get; set; }
            public string Distractor3 { get; set; }
        }

        public class PageData
        {
            public int PageNumber { get; set; }
            public string Text { get; set; }
            public bool ShowMoveOn { get; set; }
        }

        public int Dataset { get; set; }
        public List<PageData> Pages { get; set; }
        public QuestionData Question { get; set; }

        /// <summary>
        /// Both are created here, so a new instance has an empty page list and a question whose
        /// strings are null.
        /// </summary>
        public IntroToFablesAndFolktalesData()
        {
            Pages = new List<PageData>();
            Question = new QuestionData();
        }
    }
}
