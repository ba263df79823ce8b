/*
 * Turns dataset JSON held by an IDynamicDataProvider into read-along comprehension questions. The
 * JSON is loaded either by the caller or by the two-argument constructor. GetQuestionsForDataSet
 * then asks the private GetDatasetData to fetch one dataset and fold each question's list of typed
 * items into a QuestionData record. It wraps each record as a type A or type B question object and
 * takes the book title from the first question.
 */
using System;
using System.Text.RegularExpressions;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ReadAlongComprehension
{
    public class ReadAlongComprehensionDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public ReadAlongComprehensionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the JSON into the provider once the delegated constructor has stored it, so
        /// GetQuestionsForDataSet can be called on the new instance without a separate load step.
        /// </summary>
        public ReadAlongComprehensionDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Builds the question list for one dataset in the order the question infos appear in the
        /// JSON. QuestionType is compared after lowercasing, so "A" and "a" both produce a type A
        /// question. Type B also carries StoryText.
        /// </summary>
        public ReadAlongComprehensionDataSetData GetQuestionsForDataSet(int dataSetNum)
        {
            ReadAlongComprehensionData data = GetDatasetData(dataSetNum);
            ReadAlongComprehensionQuestion questionValue=null;
            var output = new ReadAlongComprehensionDataSetData();

            for (int i = 0; i < data.QuestionDatas.Count; i++)
            {
                var question = data.QuestionDatas[i];

                if (question.QuestionType.ToLower() == "a")
                {
                    ReadAlongComprehensionQuestionTypeA QuestionType = 
                        new ReadAlongComprehensionQuestionTypeA(question.QuestionNumber, question.QuestionText, 
                        question.AnswerText, question.Distractor1, question.Distractor2, 
                        question.CompleteSentenceText,question.QuestionType);
                    questionValue = QuestionType;
                }

                if (question.QuestionType.ToLower() == "b")
                {
                    ReadAlongComprehensionQuestionTypeB QuetionType = 
                        new ReadAlongComprehensionQuestionTypeB(question.QuestionNumber, question.QuestionText, 
                        question.AnswerText, question.Distractor1, question.Distractor2, 
                        question.CompleteSentenceText,question.StoryText, question.QuestionType);
                    questionValue = QuetionType;
                }

                output.Questions.Add(questionValue);
            }

            //Assign Title of the book
            output.Title = data.QuestionDatas[0].Title;

            return output;
        }

        /// <summary>
        /// Reads the "Dataset" number and the "QuestionInfos" array. Each question info holds a
        /// "QuestionItems" array, and each entry is routed by its numeric QuestionItemType into the
        /// matching QuestionData field.
        /// </summary>
        private ReadAlongComprehensionData GetDatasetData(int dataset)
        {
            var json = _dynamicDataProvider.GetDatasetJson(dataset);
            var data = new ReadAlongComprehensionData {Dataset = Convert.ToInt32(json["Dataset"])};

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(json["QuestionInfos"]);

            // A dataset without QuestionInfos returns data with its Dataset number and an empty
            // question list instead of throwing.
            if (questionInfos == null) return data;

            var questionNumber = 1;

            foreach (var questionInfo in questionInfos)
            {
                var questionData = new ReadAlongComprehensionData.QuestionData();
                var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);

                foreach (var questionItem in questionItems)
                {
                    var questionItemT = questionItem["QuestionItemType"];
                    // Convert.ToInt32 takes the boxed value whether the parser returned an
                    // integer, a floating-point number or a numeric string.
                    var questionItemType = Convert.ToInt32(questionItemT);

                    switch (questionItemType)
                    {
                        case (int)ReadAlongComprehensionData.ItemType.QuestionText:
                            questionData.QuestionText = questionItem["Text"] as string;
                            // Trims the text and collapses each run of underscores into one, so
                            // "The dog ___ home. " becomes "The dog _ home.".
                            questionData.QuestionText = Regex.Replace(questionData.QuestionText.Trim(), "_+", "_");
                            break;
                        case (int)ReadAlongComprehensionData.ItemType.CompleteSentenceText:
                            var completeSentenceText = questionItem["Text"] as string;
                            questionData.CompleteSentenceText = completeSentenceText;
                            break;
                        case (int)ReadAlongComprehensionData.ItemType.AnswerText:
                            questionData.AnswerText = questionItem["Text"] as string;
                            break;
                        case (int)ReadAlongComprehensionData.ItemType.Distractors:
                            // Distractors are told apart only by their Description. Any other
                            // description is ignored and leaves both distractor fields as they
                            // were.
                            switch (questionItem["Description"] as string)
                            {
                                case "Distractor 1":
                                    questionData.Distractor1 = questionItem["Text"] as string;
                                    break;
                                case "Distractor 2":
                                    questionData.Distractor2 = questionItem["Text"] as string;
                                    break;
                            }

                            break;
                        case (int)ReadAlongComprehensionData.ItemType.Other:
                            // Metadata items are keyed by Description, and unknown descriptions
                            // are skipped silently. An unknown QuestionItemType, by contrast,
                            // throws below.
                            switch (questionItem["Description"] as string)
                            {
                                case "Book Title":
                                    questionData.Title = questionItem["Text"] as string;
                                    break;
                                case "Question Number":
                                    questionData.QuestionNumber = Convert.ToInt32(questionItem["Text"]);
                                    break;
                                case "Question Type":
                                    questionData.QuestionType = questionItem["Text"] as string;
                                    break;
                                case "Story Text":
                                    questionData.StoryText = questionItem["Text"] as string;
                                    break;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException($"QuestionItemType of {questionItemType} is not supported.");
                    }
                }
                // Overwrites any "Question Number" item read above with the question's 1-based
                // position. The third question info therefore always becomes question 3, whatever
                // its JSON says.
                questionData.QuestionNumber = questionNumber;
                data.QuestionDatas.Add(questionData);
                questionNumber++;
            }
            return data;
        }
    }
}
