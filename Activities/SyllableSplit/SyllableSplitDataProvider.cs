/*
 * Builds a SyllableSplitData for one dataset from JSON held by the injected dynamic data provider.
 * It reads the dataset's QuestionInfos, then each question's QuestionItems, and copies each item's
 * Text into a field chosen by the item's QuestionItemType and, for most types, its Description.
 * The provider is the only shared state: whatever JSON it holds when GetDatasetData runs is what
 * gets read.
 */
using System;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SyllableSplit {
    /// <summary>
    /// Extracts specific event data from a dataset.
    /// </summary>
    public class SyllableSplitDataProvider {
        /// <summary>
        /// Source of dataset JSON and of the conversions to arrays of dictionaries; both
        /// constructors set it.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SyllableSplitDataProvider(IDynamicDataProvider dynamicDataProvider) {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chaining to the other constructor assigns the provider before LoadJson runs; without
        /// that order the call would hit an unset field.
        /// </summary>
        public SyllableSplitDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider) {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Iterates the Questions of a dataset and adds a QuestionData to the Poco for each Question.
        /// </summary>
        /// <param name="dataset">Id of the dataset we want the data returned for.</param>
        /// <returns>SyllablesSplitData for a specific Dataset.</returns>
        public SyllableSplitData GetDatasetData(int dataset) {
            // The "Dataset" value is converted with Convert.ToInt32, so a boxed number or a
            // numeric string both give the int id.
            var setData = _dynamicDataProvider.GetDatasetJson(dataset);
            var data = new SyllableSplitData {
                Dataset = Convert.ToInt32(setData["Dataset"]),
            };
                
            var questionInfo = _dynamicDataProvider.ToArrayOfDictionaries(setData["QuestionInfos"]);
            // With no QuestionInfos the result carries only the Dataset id and no questions are
            // added.
            if(questionInfo == null) return data;

            foreach (var question in questionInfo) {
                var questionData = new SyllableSplitData.QuestionData();

                var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(question["QuestionItems"]);

                // Items are handled in order, so a later item with the same type and Description
                // overwrites an earlier one's value.
                foreach (var questionItem in questionItems) {
                    var dataId = questionItem["QuestionItemType"];
                    var intDataId = Convert.ToInt32(dataId);
                    // A QuestionItemType that matches none of the cases below is skipped without
                    // error.
                    switch (intDataId) {
                        case (int) SyllableSplitGlobal.DataId.TargetWord:
                            // The "as string" cast gives null when Text is not a string, leaving
                            // the field null rather than throwing.
                            questionData.TargetWord = questionItem["Text"] as string;
                            break;

                        case (int) SyllableSplitGlobal.DataId.CorrectSplit:
                            // The type only picks a group; Description picks the slot. For
                            // example, type CorrectSplit with Description "Syllable2" and Text
                            // "ple" sets Syllable2 to "ple", while an unlisted Description such as
                            // "Syllable3" is dropped.
                            switch (questionItem["Description"] as string) {
                                case "Syllable1":
                                    questionData.Syllable1 = questionItem["Text"] as string;
                                    break;
                                case "Syllable2":
                                    questionData.Syllable2 = questionItem["Text"] as string;
                                    break;
                            }
                            break;

                        case (int)SyllableSplitGlobal.DataId.Distractors:
                            switch (questionItem["Description"] as string) {
                                case "Distractor1":
                                    questionData.Distractor1 = questionItem["Text"] as string;
                                    break;
                                case "Distractor2":
                                    questionData.Distractor2 = questionItem["Text"] as string;
                                    break;
                            }
                            break;

                        // This type carries three kinds of data (feedback sentences, highlight
                        // letters and target sentences), told apart only by Description.
                        case (int) SyllableSplitGlobal.DataId.FeedbackSentences:
                            switch (questionItem["Description"] as string) {
                                case "FeedbackSentence1":
                                    questionData.FeedbackSentence1 = questionItem["Text"] as string;
                                    break;
                                case "FeedbackSentence2":
                                    questionData.FeedbackSentence2 = questionItem["Text"] as string;
                                    break;
                                case "FeedbackSentence3":
                                    questionData.FeedbackSentence3 = questionItem["Text"] as string;
                                    break;
                                case "HighlightLetters1":
                                    questionData.HighlightLetters1 = questionItem["Text"] as string;
                                    break;
                                case "HighlightLetters2":
                                    questionData.HighlightLetters2 = questionItem["Text"] as string;
                                    break;
                                case "HighlightLetters3":
                                    questionData.HighlightLetters3 = questionItem["Text"] as string;
                                    break;
                                case "TargetSentence1":
                                    questionData.TargetSentence1 = questionItem["Text"] as string;
                                    break;
                                case "TargetSentence2":
                                    questionData.TargetSentence2 = questionItem["Text"] as string;
                                    break;
                            }
                            break;

                        // Of the SkillNames items, only the split and identify names are kept;
                        // other Descriptions are dropped.
                        case (int) SyllableSplitGlobal.DataId.SkillNames:
                            switch (questionItem["Description"] as string) {
                                case "SkillNameSplit":
                                    questionData.SkillNameSplit = questionItem["Text"] as string;
                                    break;
                                case "SkillNameIdentify":
                                    questionData.SkillNameIdentify = questionItem["Text"] as string;
                                    break;
                            }
                            break;

                        case (int) SyllableSplitGlobal.DataId.DatasetName:
                            // The dataset name is stored on each question, not on the
                            // dataset-level result.
                            questionData.DatasetName = questionItem["Text"] as string;
                            break;
                    }
                }

                // A question is added even if none of its items matched, so the result holds one
                // entry per QuestionInfo, in source order.
                data.QuestionDatas.Add(questionData);
            }
            return data;
        }
    }
}
