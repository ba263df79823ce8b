/*
 * Models one Reading Ace dataset: a main text with set number, name, grade level and sequence
 * lesson, and its questions held as a list of question lists. Constants give the header text and
 * zero-based index of each of twelve columns. Each question is fixed at construction with its
 * group number, type, skill, text, answer and two display flags. Both classes format themselves
 * with ToString.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuaviTix.DynamicDataPOCOs{
    /// <summary>
    /// A collection class to encapsulate ReadingAceData datapoints into a cohesive dataset.
    /// </summary>
    public class ReadingAceDataCollection
    {
        #region Column Constants
        public const string DATA_SET_DESC = "Data Set";
        public const string GRADE_LEVEL_DESC = "Grade Level";
        public const string DATA_SET_NAME_DESC = "Data Set Name";
        public const string SEQUENCE_LESSON_DESC = "Sequence Lesson";
        public const string TEXT_DESC = "Text";
        public const string GROUP_DESC = "Group Number";
        public const string QUESTION_TYPE_DESC = "Question Type";
        public const string SKILL_NAME_DESC = "Skill Name";
        public const string QUESTION_TEXT_DESC = "Question Text";
        public const string ANSWER_DESC = "Answer";
        public const string TYPE_HINT_DESC = "Type Hint";
        public const string COUNT_SCAFFOLD_DESC = "Count Scaffold";
        /// <summary>
        /// Indices run 0 through 11 in the same order as the header constants above.
        /// </summary>
        public const int DATA_SET_COL = 0;
        public const int GRADE_LEVEL_COL = 1;
        public const int DATA_SET_NAME_COL = 2;
        public const int SEQUENCE_LESSON_COL = 3;
        public const int TEXT_COL = 4;
        public const int GROUP_COL = 5;
        public const int QUESTION_TYPE_COL = 6;
        public const int SKILL_NAME_COL = 7;
        public const int QUESTION_TEXT_COL = 8;
        public const int ANSWER_COL = 9;
        public const int TYPE_HINT_COL = 10;
        public const int COUNT_SCAFFOLD_COL = 11;
        public const int COLUMN_COUNT = 12;
        #endregion

        #region Properties
        public int DataSet { get; set; }
        public string DataSetName { get; set; }
	    public int GradeLevel { get; set; }
	    public string SequenceLesson { get; set; }
	    public string MainText { get; set; }
		/// <summary>
		/// Questions are kept as a list of inner lists, which ToString prints as separate blocks.
		/// The private setter keeps the list made by the constructor, which starts with no inner
		/// lists.
		/// </summary>
		public List<List<ReadingAceQuestionData>> Questions { get; private set; }
		#endregion

		/// <summary>
		/// Only the set number is required; a grade of -1 marks one not given, and the text fields
		/// default to empty.
		/// </summary>
		public ReadingAceDataCollection(int dataSet, string dataSetName = "", string mainText = "", string sequenceLesson = "", int gradeLevel = -1)
		{
		    DataSet = dataSet;
		    DataSetName = dataSetName;
		    MainText = mainText;
		    SequenceLesson = sequenceLesson;
		    GradeLevel = gradeLevel;
		    Questions = new List<List<ReadingAceQuestionData>>();
		}

		public override string ToString()
		{
			string s = "";
			// For set 3 named "Birds", grade 2 and lesson "A", this gives "Set 3:Birds, Grade 2,
			// Lesson A" followed by the main text on its own line.
			s += string.Format("Set {0}:{1}, Grade {2}, Lesson {3}\n{4}\n", DataSet, DataSetName, GradeLevel, SequenceLesson, MainText);
			foreach (var qList in Questions)
			{
				// The marker has no newline, so the first question of each block follows it on the
				// same line, and the closing marker runs into the next block's opening one.
				s += "\t-----";
				s = qList.Aggregate(s, (current, r) => current + "\t" + r.ToString() + "\n");
				s += "\t-----";
			}
			return s;
		}

		public class ReadingAceQuestionData
		{
	        /// <summary>
	        /// Setters are private, so code outside this class cannot change a question after it is
	        /// constructed.
	        /// </summary>
	        public ReadingAceQuestionData(int groupNumber, string type, string skillName, string questionText, string answerText, bool showTypeHint, bool useCountScaffolding)
			{
	            GroupNumber = groupNumber;
		        QuestionType = type;
		        SkillName = skillName;
	            QuestionText = questionText;
		        AnswerText = answerText;
		        ShowTypeHint = showTypeHint;
		        UseCountScaffolding = useCountScaffolding;
			}

	        public int GroupNumber { get; private set; }
	        public string QuestionType { get; private set; }
		    public string SkillName { get; private set; }
			public string QuestionText { get; private set; }
			public string AnswerText { get; private set; }
			public bool ShowTypeHint { get; private set; }
	        public bool UseCountScaffolding { get; private set; }

		    public override string ToString()
		    {
	            // Fields are joined by colons in constructor order, such as
	            // "2:Type:Skill:Text:Answer:True:False".
	            return string.Format("{0}:{1}:{2}:{3}:{4}:{5}:{6}", GroupNumber, QuestionType, SkillName, QuestionText, AnswerText, ShowTypeHint, UseCountScaffolding);
		    }

		}
	}
}
