using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs.English
{
    /// <summary>
    /// One Read Along Comprehension dataset, holding flat question rows.
    /// </summary>
    public class ReadAlongComprehensionData
    {

        public int Dataset { get; set; }
        /// <summary>
        /// The private setter means callers cannot swap out the list, only change what it holds.
        /// </summary>
        public List<QuestionData> QuestionDatas { get; private set; }

        /// <summary>
        /// The QuestionItemType numbers of a question's items in the dataset JSON, in the shared
        /// question item numbering (0 question, 1 answer, 2 correct choice, 3 distractor choice,
        /// 4 other items told apart by their Description): the question text, the complete
        /// sentence, the correct answer, the distractors ("Distractor 1", "Distractor 2") and the
        /// other items (book title, question number and type, story text).
        /// </summary>
        public enum ItemType
        {
            QuestionText = 0,
            CompleteSentenceText = 1,
            AnswerText = 2,
            Distractors = 3,
            Other = 4
        }

        /// <summary>
        /// One question row. Which page-number field applies depends on QuestionType.
        /// </summary>
        public class QuestionData
        {
            public string Title { get; set; }
            public int QuestionNumber { get; set; }
            public string QuestionText { get; set; }
            public string AnswerText { get; set; }
            public string Distractor1 { get; set; }
            public string Distractor2 { get; set; }
            public string CompleteSentenceText { get; set; }
            public string QuestionType { get; set; }
            // Only for Type A
            public int GraphicPageNumber { get; set; }
            // Only for Type B
            public int SamplePageNumber { get; set; }
            public string StoryText { get; set; }
        }

        /// <summary>
        /// QuestionDatas is created once here and never replaced, because its setter is private.
        /// </summary>
        public ReadAlongComprehensionData()
        {
            QuestionDatas = new List<QuestionData>();
        }
    }
}
