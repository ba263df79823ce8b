/*
 * Groups Prove the Point data points under one dataset number, with constants giving the header
 * text and zero-based index of each of ten columns. Each data point holds a passage, choice and
 * reason lists, the correct choice and reason, and two skill names. Both classes override ToString
 * to produce a bracketed, tab-indented text dump, with the collection wrapping its points between
 * a header line and an end line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaviTix.DynamicDataPOCOs{
    /// <summary>
    /// A collection class to encapsulate Prove the Point Reasons datasets.
    /// </summary>
    public class ProveThePointDataCollection
    {

        #region Column Constants
        public const string DATA_SET_DESC = "Dataset";
        public const string DATA_SET_NAME_DESC = "Dataset Name";
        public const string FIRST_SKILL_NAME_DESC = "First Skill Name";
        public const string PASSAGE_DESC = "Passage";
        public const string CORRECT_INDEX_DESC = "Correct Index";
        public const string SECOND_SKILL_NAME_DESC = "Second Skill Name";
        public const string CORRECT_REASON_DESC = "Correct Reason";
        public const string DISTRACTOR_REASON_1_DESC = "Distractor 1";
        public const string DISTRACTOR_REASON_2_DESC = "Distractor 2";
        public const string DISTRACTOR_REASON_3_DESC = "Distractor 3";
        /// <summary>
        /// Indices run 0 through 9 in the same order as the header constants above.
        /// </summary>
        public const int DATA_SET_COL = 0;
        public const int DATA_SET_NAME_COL = 1;
        public const int FIRST_SKILL_NAME_COL = 2;
        public const int PASSAGE_COL = 3;
        public const int CORRECT_INDEX_COL = 4;
        public const int SECOND_SKILL_NAME_COL = 5;
        public const int CORRECT_REASON_COL = 6;
        public const int DISTRACTOR_REASON_1_COL = 7;
        public const int DISTRACTOR_REASON_2_COL = 8;
        public const int DISTRACTOR_REASON_3_COL = 9;
        #endregion

        public int Dataset { get; set; }
        public List<ProveThePointData> Data { get; set; }

        public ProveThePointDataCollection()
        {
            Data = new List<ProveThePointData>();
        }

        public override string ToString()
        {
            // Starts with a header line, appends each data point's dump in list order, then adds
            // an end line; an empty Data gives just "[PTP Data Sets]\n[END]\n".
            string str = "";
            str += "[PTP Data Sets]\n";
            str = Data.Aggregate(str, (current, d) => current + d.ToString());
            str += "[END]\n";
            return str;
        }

        /// <summary>
        /// Inner data type that represents an individual Prove the Point data point.
        /// </summary>
        public class ProveThePointData
        {
            /// <summary>
            /// Only the two lists are created; Text, the correct values and the skill names stay
            /// null until set.
            /// </summary>
            public ProveThePointData()
            {
                Choices = new List<string>();
                Reasons = new List<string>();
            }
            public string Text { get; set; }
            public List<string> Choices { get; set; }
            public List<string> Reasons { get; set; }

            public string CorrectChoice { get; set; }
            public string CorrectReason { get; set; }
            public string FirstSkillName { get; set; }
            public string SecondSkillName { get; set; }

            public override string ToString()
            {
                // Each item is bracketed inside the list bracket, so Choices {"a","b"} prints as
                // "\tChoices = [[a][b]]"; the skill names are left out of the dump.
                string hold = "";
                hold = hold + "\tText = [" + Text + "]\n";
                hold += "\tChoices = [";
                hold = Choices.Aggregate(hold, (current, choice) => current + "[" + choice + "]");
                hold += "]\n";
                hold += "\tReasons = [";
                hold = Reasons.Aggregate(hold, (current, s) => current + "[" + s + "]");
                hold += "]\n";
                hold = hold + "\tCorrect Choice = [" + CorrectChoice + "]\n";
                hold = hold + "\tCorrect Reason = [" + CorrectReason + "]\n";

                return hold;
            }
        }
    }
}
