/*
 * Models one Lexile test dataset. The constants name the header text and zero-based index of each
 * of eleven question columns. Each LexileTestsData holds a passage, stem, key, three distractors
 * and an audio name. IsComplete tells whether a question has what it needs to be asked, and the
 * answer helpers put the key first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaviTix.DynamicDataPOCOs
{
    public class LexileTestsDataCollection
    {
        #region Column Constants
        /// <summary>
        /// Header text per column; the matching _COL constant below gives that column's index.
        /// </summary>
        public const string DATA_SET_DESC = "Data Set";
        public const string DATA_SET_NAME_DESC = "Data Set Name";
        public const string SKILL_NAME_DESC = "Skill Name";
        public const string QUESTION_NUMBER_DESC = "Question Number";
        public const string PASSAGE_TEXT_DESC = "Passage Text";
        public const string STEM_DESC = "Stem";
        public const string KEY_DESC = "Key";
        public const string DISTRACTOR_1_DESC = "Distractor 1";
        public const string DISTRACTOR_2_DESC = "Distractor 2";
        public const string DISTRACTOR_3_DESC = "Distractor 3";
        public const string AUDIO_DESC = "Audio Filename";

        public const int DATA_SET_COL = 0;
        public const int DATA_SET_NAME_COL = 1;
        /// <summary>
        /// Skill name sits at index 3 and question number at 2, the reverse of the order the header
        /// constants are listed in.
        /// </summary>
        public const int SKILL_NAME_COL = 3;
        public const int QUESTION_NUMBER_COL = 2;
        public const int PASSAGE_TEXT_COL = 4;
        public const int STEM_COL = 5;
        public const int KEY_COL = 6;
        public const int DISTRACTOR_1_COL = 7;
        public const int DISTRACTOR_2_COL = 8;
        public const int DISTRACTOR_3_COL = 9;
        public const int AUDIO_COL = 10;
        /// <summary>
        /// One more than the highest index, AUDIO_COL = 10.
        /// </summary>
        public const int COLUMN_COUNT = 11;

        public class LexileTestsData
        {
            /// <summary>
            /// A placeholder token and the eight-underscore blank text paired with it.
            /// </summary>
            public const string REPLACE_STRING = "[[]]";
            public const string REPLACEMENT_STRING = "________";
            public int QuestionNumber { get; set; }
            public string PassageText { get; set; }
            public string Stem { get; set; }
            public string Key { get; set; }
            public string Distractor1 { get; set; }
            public string Distractor2 { get; set; }
            public string Distractor3 { get; set; }
            public string AudioFilename { get; set; }
            public LexileTestsData()
            {
                // -1 marks an unset question number, which IsComplete rejects; the strings start
                // empty rather than null.
                QuestionNumber = -1;
                PassageText = "";
                Stem = "";
                Key = "";
                Distractor1 = "";
                Distractor2 = "";
                Distractor3 = "";
                AudioFilename = "";
            }

            public string[] GetAnswersAsArray()
            {
                return new string[] { Key, Distractor1, Distractor2, Distractor3 };
            }

            public int GetAnswerOriginalIndex(string answer)
            {
                // Index in the key-first array, so the key gives 0 and Distractor2 gives 2. An
                // answer matching none gives -1, and if two answers hold the same text the first
                // index wins.
                return GetAnswersAsArray().ToList().IndexOf(answer);
            }

            public bool IsComplete()
            {
                // PassageText and AudioFilename are not checked, so a question without them still
                // counts as complete.
                return QuestionNumber >= 0
                    && !String.IsNullOrEmpty(Stem)
                    && !String.IsNullOrEmpty(Key)
                    && !String.IsNullOrEmpty(Distractor1)
                    && !String.IsNullOrEmpty(Distractor2)
                    && !String.IsNullOrEmpty(Distractor3);
            }
        }

        #endregion

        /// <summary>
        /// Fixed by the constructor; the name fields start empty and Questions starts as an empty
        /// list.
        /// </summary>
        public int DataSet { get; private set; }
        public string DataSetName { get; set; }
        public string SkillName { get; set; }
        public List<LexileTestsData> Questions { get; private set; }


        public LexileTestsDataCollection(int dataSet)
        {
            DataSet = dataSet;
            DataSetName = "";
            SkillName = "";
            Questions = new List<LexileTestsData>();
        }
    }
}
