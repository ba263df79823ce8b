/*
 * Groups the questions of one special-effects data set with its name and skill name, alongside
 * header strings and column indexes for the workbook table.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {

    public class SpecialEffectsDataCollection {

        //data row indexes from the SPECIAL EFFECTS table in the .xlsm workbook

        public const string DATA_SET_DESC = "Data Set";
        public const string DATA_SET_NAME_DESC = "Data Set Name";
        public const string SKILL_NAME_DESC = "Skill Name";

        //table column index
        public const int DATA_SET_COL = 0;
        /// <summary>
        /// Column 2 has no index constant here.
        /// </summary>
        public const int DATA_SET_NAME_COL = 1;
        public const int SKILL_NAME_COL = 3;
        public const int COLUMN_COUNT = 101;

        public int DataSet { get; private set; }
        public string DataSetName { get; set; }
        public string SkillName { get; set; }

        public List<SpecialEffectsData> Questions { get; private set; }

        /// <summary>
        /// DataSet is fixed here, the names start empty, and Questions starts as an empty list.
        /// </summary>
        public SpecialEffectsDataCollection(int dataSet) {
            DataSet = dataSet;
            DataSetName = "";
            SkillName = "";
            Questions = new List<SpecialEffectsData>();
        }

        public class SpecialEffectsData {

            public SpecialEffectsData() {
            }

            /// <summary>
            /// Returns true unconditionally, so every question counts as complete.
            /// </summary>
            public bool IsComplete() {
                return true;
            }
        }
    }
}
