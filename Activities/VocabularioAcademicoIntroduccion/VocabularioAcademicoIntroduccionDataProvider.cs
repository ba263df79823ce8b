/*
 * Builds a typed dataset from JSON held by a dynamic data provider. One constructor loads the JSON
 * into the provider; the other uses data already loaded. GetDatasetData turns each QuestionInfo
 * entry into one record, filling its fields from that entry's QuestionItems by matching each
 * item's Description label and taking its Text.
 */
using System;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.VocabularioAcademicoIntroduccion
{
    internal class VocabularioAcademicoIntroduccionDataProvider
    {
        /// <summary>
        /// Holds all dataset JSON; every lookup in GetDatasetData reads through it, so JSON must be
        /// loaded before datasets are requested.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public VocabularioAcademicoIntroduccionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the first constructor so the field is set before LoadJson uses it.
        /// </summary>
        public VocabularioAcademicoIntroduccionDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public VocabularioAcademicoIntroduccionDatasetData GetDatasetData(int dataset)
        {
            var jsonData = _dynamicDataProvider.GetDatasetJson(dataset);
            // DatasetNum comes from the JSON's own "Dataset" value, not from the requested number;
            // Convert.ToInt32 turns a null value into 0.
            int foundDataset = Convert.ToInt32(jsonData["Dataset"]);
            var result = new VocabularioAcademicoIntroduccionDatasetData() { DatasetNum = foundDataset };

            var jsonQuestionInfos = _dynamicDataProvider.ToArrayOfDictionaries(jsonData["QuestionInfos"]);
            // A missing or non-array QuestionInfos yields an empty result rather than an error.
            if (jsonQuestionInfos != null)
                foreach (var questionInfo in jsonQuestionInfos)
                {
                    var data = new VocabularioAcademicoIntroduccionData();

                    var jsonQuestionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                    // Only entries with QuestionItems add a record, so the record count can be
                    // lower than the QuestionInfos count.
                    if (jsonQuestionItems != null)
                    {
                        foreach (var questionItem in jsonQuestionItems)
                        {
                            var description = questionItem["Description"];
                            // Labels must match exactly, including case; unmatched labels are
                            // ignored, and a repeated label overwrites the earlier value. Each
                            // continue moves on to the next question item. A Text that is not a
                            // string is stored as null.
                            switch (description.ToString())
                            {
                                case "Skill Name":
                                    data.SkillName = questionItem["Text"] as string;
                                    continue;
                                case "Target Word Esp":
                                    data.TargetWordEsp = questionItem["Text"] as string;
                                    continue;
                                case "Target Word Eng":
                                    data.TargetWordEng = questionItem["Text"] as string;
                                    continue;
                                case "Definition":
                                    data.Definition = questionItem["Text"] as string;
                                    continue;
                                case "Context Sentence":
                                    data.ContextSentenceEsp = questionItem["Text"] as string;
                                    continue;
                                case "Personal Question":
                                    data.PersonalQuestionEsp = questionItem["Text"] as string;
                                    continue;
                                case "Context Sentence English":
                                    data.ContextSentenceEng = questionItem["Text"] as string;
                                    continue;
                                case "Personal Question Eng":
                                    data.PersonalQuestionEng = questionItem["Text"] as string;
                                    continue;
                                // Any string Text, even "" or "false", sets IsPhrase to true; only
                                // a missing or non-string Text sets it to false.
                                case "Is phrase":
                                    var isPhrase = questionItem["Text"] as string;
                                    if (isPhrase == null)
                                    {
                                        data.IsPhrase = false;
                                        continue;
                                    }
                                    data.IsPhrase = true;
                                    continue;
                                case "Noun With Article":
                                    data.NounWithArticle = questionItem["Text"] as string;
                                    continue;
                            }
                        }

                        result.Data.Add(data);
                    }

                }

            return result;
        }

    }
}
