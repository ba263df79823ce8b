/*
 * Turns one dataset's JSON into a CognadosPracticaDatasetData holding the dataset number and one
 * question record per entry in QuestionInfos. Each record is filled from its QuestionItems,
 * matched by their Description. The dynamic data provider does both the fetch and the conversion
 * of nested arrays into dictionaries. This class keeps no other state.
 */
namespace Imagine.Activities.CognadosPractica
{
    using System;
    using System.Collections.Generic;
    using QuaviTix.DynamicDataPOCOs;
    using Imagine.Interface.Framework;

    /// <summary>
    /// Reads a CognadosPractica set in the same layout as the CognadosIntroduccion data: one
    /// QuestionInfo per question, each with QuestionItems labelled by their Description.
    /// </summary>
    public class CognadosPracticaDataProvider
    {
        /// <summary>
        /// Supplies both the dataset JSON and the array-to-dictionaries conversion; it is set once,
        /// in the constructor.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public CognadosPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public CognadosPracticaDatasetData GetDatasetData(int dataset)
        {
            // Convert.ToInt32 accepts a number or a numeric string, so 3 or "3" both give
            // DatasetNum 3, and a null value gives 0.
            var datasetDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
            var result = new CognadosPracticaDatasetData
            {
                DatasetNum = Convert.ToInt32(datasetDictionary["Dataset"]),
                Questions = new List<CognadosPracticaQuestionData>()
            };

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetDictionary["QuestionInfos"]);
            // When QuestionInfos converts to null, the result keeps an empty Questions list rather
            // than null.
            if (questionInfos != null)
            {
                foreach (var questionInfo in questionInfos)
                {
                    var questionData = new CognadosPracticaQuestionData();

                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                    // A question whose QuestionItems converts to null is dropped rather than added
                    // empty, so Questions can hold fewer entries than QuestionInfos.
                    if (questionItems != null)
                    {
                        // Every item needs a non-null Description, because calling ToString on a
                        // null value throws NullReferenceException.
                        foreach (var questionItem in questionItems)
                        {
                            // Items are matched on their Description; unknown ones are skipped and
                            // a repeated one overwrites the earlier value.
                            switch (questionItem["Description"].ToString())
                            {
                                // Text values are read with "as string", so a Text that is not a
                                // string leaves the field null instead of throwing.
                                case "Skill Name":
                                    questionData.SkillName = questionItem["Text"] as string;
                                    break;
                                // Whitespace is trimmed and case is ignored: " spanish " or
                                // "SPANISH" give true, while "English", null or a Text that is not
                                // a string give false.
                                case "Given Word Language":
                                    // The given word is Spanish when the language says so;
                                    // otherwise it is English.
                                    var language = questionItem["Text"] as string;
                                    questionData.IsGivenWordSpanish = language != null &&
                                        language.Trim().Equals("Spanish", StringComparison.OrdinalIgnoreCase);
                                    break;
                                case "Given Word":
                                    questionData.GivenWord = questionItem["Text"] as string;
                                    break;
                                case "Target Word":
                                    questionData.TargetWord = questionItem["Text"] as string;
                                    break;
                                case "Distractor 1":
                                    questionData.Distractor1 = questionItem["Text"] as string;
                                    break;
                                case "Distractor 2":
                                    questionData.Distractor2 = questionItem["Text"] as string;
                                    break;
                                case "Distractor 3":
                                    questionData.Distractor3 = questionItem["Text"] as string;
                                    break;
                            }
                        }
                        // The question is added even if no item matched, and then its fields keep
                        // their defaults: null strings and false.
                        result.Questions.Add(questionData);
                    }
                }
            }
            return result;
        }
    }
}
