/*
 * Models one listening-with-a-purpose dataset, with constants giving the header text and
 * zero-based index of each of sixteen columns. Each ListeningWithAPurposeData holds a question, an
 * answer and three distractors, each paired with an audio name. It also holds a question word and
 * a comma-separated list of important words, which ImportantWordsArray splits on first read.
 * IsComplete checks that every text and audio field of the question and its four choices is
 * filled.
 */
using System;
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class ListeningWithAPurposeDataCollection
    {
        #region Column Constants
        public const string DATA_SET_DESC = "Data Set";
        public const string GRADE_LEVEL_DESC = "Grade Level";
        public const string DATA_SET_NAME_DESC = "Data Set Name";
        public const string SKILL_NAME_DESC = "Skill Name";
        public const string QUESTION_DESC = "Question";
        public const string QUESTION_AUDIO_DESC = "Question Audio";
        public const string ANSWER_DESC = "Answer";
        public const string DISTRACTOR_1_DESC = "Distractor 1";
        public const string DISTRACTOR_2_DESC = "Distractor 2";
        public const string DISTRACTOR_3_DESC = "Distractor 3";
        public const string ANSWER_AUDIO_DESC = "Answer Audio";
        public const string DISTRACTOR_1_AUDIO_DESC = "Distractor 1 Audio";
        public const string DISTRACTOR_2_AUDIO_DESC = "Distractor 2 Audio";
        public const string DISTRACTOR_3_AUDIO_DESC = "Distractor 3 Audio";
        public const string QUESTION_WORD_DESC = "Question Word";
        public const string IMPORTANT_WORDS_DESC = "Important Word";

        /// <summary>
        /// Indices run 0 through 15 in the same order as the header constants above.
        /// </summary>
        public const int DATA_SET_COL = 0;
        public const int GRADE_LEVEL_COL = 1;
        public const int DATA_SET_NAME_COL = 2;
        public const int SKILL_NAME_COL = 3;
        public const int QUESTION_COL = 4;
        public const int QUESTION_AUDIO_COL = 5;
        public const int ANSWER_COL = 6;
        public const int DISTRACTOR_1_COL = 7;
        public const int DISTRACTOR_2_COL = 8;
        public const int DISTRACTOR_3_COL = 9;
        public const int ANSWER_AUDIO_COL = 10;
        public const int DISTRACTOR_1_AUDIO_COL = 11;
        public const int DISTRACTOR_2_AUDIO_COL = 12;
        public const int DISTRACTOR_3_AUDIO_COL = 13;
        public const int QUESTION_WORD_COL = 14;
        public const int IMPORTANT_WORDS_COL = 15;
        /// <summary>
        /// One more than the highest index, IMPORTANT_WORDS_COL = 15.
        /// </summary>
        public const int COLUMN_COUNT = 16;

        public class ListeningWithAPurposeData
        {
            public string Question { get; set; }
            public string QuestionAudio { get; set; }
            public string Answer { get; set; }
            public string AnswerAudio { get; set; }
            public string Distractor1 { get; set; }
            public string Distractor1Audio { get; set; }
            public string Distractor2 { get; set; }
            public string Distractor2Audio { get; set; }
            public string Distractor3 { get; set; }
            public string Distractor3Audio { get; set; }
            public string QuestionWord { get; set; }
            public string ImportantWords { get; set; }

            /// <summary>
            /// Cache for ImportantWordsArray; null until that property is first read.
            /// </summary>
            private string[] _importantWordsArray;
            public string[] ImportantWordsArray
            {
                get
                {
                    // Removes one space after each comma, then splits and caches, so "sun,
                    // moon,star" gives {"sun","moon","star"} and "" gives a single empty entry.
                    // Once cached, later changes to ImportantWords are not seen, and "a,  b" keeps
                    // a leading space on " b".
                    return _importantWordsArray ?? (_importantWordsArray = ImportantWords.Replace(", ",",").Split(','));
                }
            }

            public ListeningWithAPurposeData()
            {
                // Empty defaults let ImportantWordsArray split without meeting null when the field
                // was never set.
                QuestionWord = "";
                ImportantWords = "";
            }

            public string[] GetAnswersAsArray()
            {
                // Answer comes first, so index 0 is the correct choice and the distractors follow
                // at 1 to 3.
                return new string[] { Answer, Distractor1, Distractor2, Distractor3 };
            }

            public bool IsComplete()
            {
                // QuestionWord and ImportantWords are not required; any other field that is null
                // or empty makes the question incomplete.
                return !String.IsNullOrEmpty(Question)
                    && !String.IsNullOrEmpty(QuestionAudio)
                    && !String.IsNullOrEmpty(Answer)
                    && !String.IsNullOrEmpty(AnswerAudio)
                    && !String.IsNullOrEmpty(Distractor1)
                    && !String.IsNullOrEmpty(Distractor1Audio)
                    && !String.IsNullOrEmpty(Distractor2)
                    && !String.IsNullOrEmpty(Distractor2Audio)
                    && !String.IsNullOrEmpty(Distractor3)
                    && !String.IsNullOrEmpty(Distractor3Audio);
            }
        }

        #endregion

        public int DataSet { get; private set; }
        public string DataSetName { get; set; }
        public string SkillName { get; set; }
        public string GradeLevel { get; set; }

        public List<ListeningWithAPurposeData> Questions;

        /// <summary>
        /// GradeLevel is not set here and stays null; Questions is a public field holding the new
        /// empty list.
        /// </summary>
        public ListeningWithAPurposeDataCollection(int dataSet)
        {
            DataSet = dataSet;
            DataSetName = "";
            SkillName = "";
            Questions = new List<ListeningWithAPurposeData>();
        }
    }
}
