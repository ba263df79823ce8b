/*
 * Holds an inferential-question dataset: each question carries its text, answer choices, the
 * letter of the correct one, two highlight strings and a string-keyed set of pages. PageInfo gives
 * per-page text, number and display flags.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs.English
{
    public class IntroToInferentialQuestionsData
    {
        public class QuestionData
        {
            public string QuestionText { get; set; }            
            public string QuestionTargetWord { get; set; }
            public string CorrectAnswerLetter { get; set; }
            public List<string> Answers { get; set; }
            public Dictionary<string, PageInfo> Pages { get; set; }
            public string TextToHighlight1 { get; set; }
            public string TextToHighlight2 { get; set; }

            public QuestionData()
            {
                Answers = new List<string>();
                // Keyed by string; Add with a key already present throws, while the indexer
                // replaces the page stored under it.
                Pages = new Dictionary<string, PageInfo>();
            }
        }

        public class PageInfo
        {
            public string Text { get; set; }
            public int PageNumber { get; set; }            
            public bool ShowText { get; set; }
            public bool ReadPage { get; set; }

            /// <summary>
            /// Every argument is optional, so PageInfo() gives null text, page 0, ShowText true and
            /// ReadPage false.
            /// </summary>
            public PageInfo(string text = null, int pageNumber = 0, bool showText = true, bool readPage = false)
            {
                Text = text;
                PageNumber = pageNumber;
                ShowText = showText;
                ReadPage = readPage;
            }
        }

        public int Dataset { get; set; }
        /// <summary>
        /// Set only here; the constructor supplies an empty list to fill.
        /// </summary>
        public List<QuestionData> QuestionDatas { get; private set; }

        public IntroToInferentialQuestionsData()
        {
            QuestionDatas = new List<QuestionData>();
        }
    }
}
