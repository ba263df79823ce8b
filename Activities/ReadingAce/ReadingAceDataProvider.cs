/*
 * Builds one ReadingAce data set from the JSON held by an IDynamicDataProvider, turning each
 * question group's description and text pairs into a ReadingAceDataCollection. The JSON
 * constructor loads the document into the provider, and GetDatasetData then walks the data set's
 * QuestionInfos. Data-set fields are taken from the first item that carries them, while question
 * fields are gathered afresh for every QuestionInfo. After each group the data set and the
 * question are both checked, and the question is filed under its group number. Any unknown
 * description or missing field throws ArgumentException and no collection is returned.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ReadingAce
{
    public class ReadingAceDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly ILogger _logger;

        public ReadingAceDataProvider(IDynamicDataProvider dynamicDataProvider, ILogger logger)
        {
            _dynamicDataProvider = dynamicDataProvider;
            _logger = logger;
        }

        /// <summary>
        /// Chains to the two-argument constructor first so the provider field is assigned before
        /// the JSON is loaded into it.
        /// </summary>
        public ReadingAceDataProvider(string json, IDynamicDataProvider dynamicDataProvider, ILogger logger) : this(dynamicDataProvider, logger)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Loads a data set from the Dynamic Data Provider and saves the data into a POCO.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public ReadingAceDataCollection GetDatasetData(int dataset)
        {
            var jsonDataSet = _dynamicDataProvider.GetDatasetJson(dataset);

            var datasetNumber = Convert.ToInt32(jsonDataSet["Dataset"]);
            // Starts with empty strings and a grade level of -1; the completeness checks below
            // test for exactly these values to see which data-set fields are still unset.
            var dataSet = new ReadingAceDataCollection(datasetNumber, "", "", "", -1);

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(jsonDataSet["QuestionInfos"]);
            if (questionInfos != null)
            {
                foreach (var questionInfo in questionInfos)
                {
                    // Each QuestionInfo describes one question through its list of items, each
                    // item pairing a Description with a Text value.
                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                    if (questionItems != null)
                    {
                        // These locals reset for every QuestionInfo, so a question never inherits
                        // fields from the previous group.
                        int question = -1;
                        string questionType = "";
                        string skillName = "";
                        string questionText = "";
                        string questionAnswer = "";
                        bool questionTypeHint = false;
                        bool questionCountScaffold = false;

                        foreach (var questionItem in questionItems)
                        {
                            var answer = questionItem["Text"].ToString().Trim();
                            // Matching is exact and case-sensitive; a description that matches no
                            // case reaches the default branch and aborts the whole data set.
                            switch (questionItem["Description"].ToString())
                            {
                                case "Grade Level":
                                    // Data-set fields can repeat across groups; only the first
                                    // value is kept and later repeats are ignored.
                                    if (dataSet.GradeLevel == -1)
                                    {
                                        // int.Parse throws FormatException if the text is not a
                                        // whole number.
                                        dataSet.GradeLevel = int.Parse(answer);
                                    }
                                    break;
                                case "Data Set Name":
                                    if (string.IsNullOrEmpty(dataSet.DataSetName))
                                    {
                                        dataSet.DataSetName = answer;
                                    }
                                    break;
                                case "Sequence Lesson":
                                    if (string.IsNullOrEmpty(dataSet.SequenceLesson))
                                    {
                                        dataSet.SequenceLesson = answer;
                                    }
                                    break;
                                case "Text":
                                    if (string.IsNullOrEmpty(dataSet.MainText))
                                    {
                                        // Collapses runs of spaces, strips one space on either
                                        // side of each pipe, then turns each pipe into a blank
                                        // line. For example "A  dog | ran" becomes "A dog|ran" and
                                        // then "A dog", a blank line, "ran".
                                        answer = Regex.Replace(answer, " +", " ");
                                        answer = Regex.Replace(answer, " ?\\| ?", "|");
                                        answer = Regex.Replace(answer, "\\|", "\n\n");
                                        dataSet.MainText = answer;
                                    }
                                    break;
                                case "Question ID":
                                    _logger.Warning("The description \"Question ID\" is appearing in the ReadingAce data provider; it has been taken out of the LUT, but still persists sometimes...");
                                    // Sets the same question number that Group Number sets;
                                    // whichever of the two items comes last wins.
                                    question = int.Parse(answer);
                                    break;
                                case "Group Number":
                                    question = int.Parse(answer);
                                    break;
                                case "Question Type":
                                    questionType = answer;
                                    break;
                                case "Skill Name":
                                    skillName = answer;
                                    break;
                                case "Question Text":
                                    answer = Regex.Replace(answer, " +", " ");
                                    answer = Regex.Replace(answer, " ?\\| ?", "|");
                                    answer = Regex.Replace(answer, "\\|", "\n\n");
                                    questionText = answer;
                                    break;
                                case "Answer":
                                    answer = Regex.Replace(answer, " +", " ");
                                    answer = Regex.Replace(answer, " ?\\| ?", "|");
                                    // Unlike the text fields, answers keep their pipes; spacing is
                                    // only tightened around the pipe, brace and asterisk
                                    // characters.
                                    answer = Regex.Replace(answer, " ?\\{ ?", "{");
                                    answer = Regex.Replace(answer, " ?\\} ?", "}");
                                    answer = Regex.Replace(answer, " ?\\* ?", "*");
                                    questionAnswer = answer;
                                    break;
                                case "Type Hint":
                                    // Only "y" in either case gives true; any other value,
                                    // including "yes", gives false.
                                    questionTypeHint = (answer.ToLower() == "y");
                                    break;
                                case "Count Scaffold":
                                    questionCountScaffold = (answer.ToLower() == "y");
                                    break;
                                default:
                                    throw new ArgumentException(string.Format("Unacceptable description found in JSON: [{0}]", questionItem["Description"]));
                            }
                        }

                        // Runs after each group, so the first QuestionInfo must already supply all
                        // four data-set fields, or the method throws even if later groups would
                        // have supplied them.
                        if (dataSet.DataSetName == "" || dataSet.MainText == "" || dataSet.SequenceLesson == "" ||
                            dataSet.GradeLevel == -1)
                        {
                            throw new ArgumentException(string.Format("Incomplete data found in JSON for data set: [{0}:{1}:{2}:{3}]",
                                dataset, dataSet.DataSetName, dataSet.SequenceLesson, dataSet.GradeLevel));
                        }

                        // A question needs a number plus non-empty type, skill, text and answer;
                        // the two flags may be absent and default to false.
                        if (question == -1 || questionType == "" || skillName == "" || questionText == "" || questionAnswer == "")
                        {
                            throw new ArgumentException(string.Format("Unacceptable or incomplete data found in JSON for question data: [{0}:{1}:{2}:{3}:{4}]",
                                question, questionType, skillName, questionText, questionAnswer));
                        }

                        // Questions is indexed by group number minus one. Empty lists pad any gap,
                        // so group 3 arriving first adds three lists and the question goes into
                        // index 2. Several questions with the same group number share one list.
                        while (dataSet.Questions.Count < question)
                        {
                            dataSet.Questions.Add(new List<ReadingAceDataCollection.ReadingAceQuestionData>());
                        }
                        dataSet.Questions[question-1].Add(new ReadingAceDataCollection.ReadingAceQuestionData(question, questionType, skillName, questionText, questionAnswer,
                            questionTypeHint, questionCountScaffold));
                    }
                }
            }

            return dataSet;
        }
    }
}
