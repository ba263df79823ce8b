/*
 * Holds a literal-question dataset: each question has its text and prompt, answer choices with the
 * correct letter, the sentences of the book pages and of the target page, a hint line with its
 * target, correct-answer feedback and a target sentence.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs.English
{
    public class IntroToLiteralQuestionsData
    {
        public class QuestionData
        {
            public string QuestionText { get; set; }
            public string CorrectAnswerLetter { get; set; }
            public List<string> Answers { get; set; }
            public List<string> BookPagesSentences { get; set; }
            public List<string> TargetPageSentences { get; set; }
            public string HintLine { get; set; }
            public string HintLineTarget { get; set; }
            public string QuestionPrompt { get; set; }
            public string CorrectFeedback { get; set; }
            public string TargetSentence { get; set; }

            /// <summary>
            /// The three lists start empty, while the string fields stay null until assigned.
            /// </summary>
            public QuestionData()
            {
                Answers = new List<string>();
                BookPagesSentences = new List<string>();
                TargetPageSentences = new List<string>();
            }
        }

        public int Dataset { get; set; }
        public List<QuestionData> QuestionDatas { get; private set; }

        public IntroToLiteralQuestionsData()
        {
            QuestionDatas = new List<QuestionData>();
        }
    }
}
