/*
 * Builds a typed object from one dataset of a JSON-backed dynamic data source, holding the dataset
 * number and a list of vowel practice questions. One constructor can first load JSON into the
 * provider. GetDatasetData then gets the dataset's dictionary from the provider, converts its
 * nested arrays, and maps each labelled item onto a question.
 */
namespace Imagine.Activities.VocalesPractica
{
    using System;
    using System.Collections.Generic;

    using QuaviTix.DynamicDataPOCOs;
    using Imagine.Interface.Framework;

    public class VocalesPracticaDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public VocalesPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The chained constructor runs first, so the field is set before LoadJson is called on it.
        /// </summary>
        public VocalesPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Get the data associated with a particular dataset as a POCO C# class.
        /// </summary>
        /// <param name="dataset">The dataset for which to get data</param>
        /// <returns>Data for the specified dataset</returns>
        public VocalesPracticaDatasetData GetDatasetData(int dataset)
        {
            // The dictionary indexers below throw KeyNotFoundException when "Dataset",
            // "QuestionInfos", "QuestionItems", "Description" or "Text" is missing.
            Dictionary<string, object> wordData = _dynamicDataProvider.GetDatasetJson(dataset);

            int datasetNum = Convert.ToInt32(wordData["Dataset"]);

            // Transformation of the dynamic data to a form convenient to access (the POCO object)
            VocalesPracticaDatasetData ret = new VocalesPracticaDatasetData { DatasetNum = datasetNum, Questions = new List<VocalesPracticaQuestionData>() };
            // A null array leaves Questions as an empty list rather than null.
            Dictionary<string, object>[] questions = _dynamicDataProvider.ToArrayOfDictionaries(wordData["QuestionInfos"]);
            if (questions != null)
            {
                foreach (Dictionary<string, object> question in questions)
                {
                    VocalesPracticaQuestionData q = new VocalesPracticaQuestionData();
                    Dictionary<string, object>[] questionItems = _dynamicDataProvider.ToArrayOfDictionaries(question["QuestionItems"]);
                    if (questionItems != null)
                    {
                        foreach (Dictionary<string, object> itemData in questionItems)
                        {
                            // Items whose Description matches no case are skipped.
                            object valueObj = itemData["Description"];
                            switch (valueObj.ToString())
                            {
                                case "Skill Name":
                                    // The "as string" cast gives null when Text is not a string.
                                    q.SkillName = itemData["Text"] as string;
                                    break;
                                case "Word":
                                    q.Word = itemData["Text"] as string;
                                    break;
                                case "Target Vowel":
                                    q.TargetVowel = itemData["Text"] as string;
                                    break;
                                case "Distractor1":
                                    q.Distractor1 = itemData["Text"] as string;
                                    break;
                                case "Distractor2":
                                    q.Distractor2 = itemData["Text"] as string;
                                    // A question is added only when its Distractor2 item is read.
                                    // A question with no Distractor2 item is dropped, and one with
                                    // two is added twice. Items after Distractor2 still update the
                                    // added object, since the list holds a reference to it.
                                    ret.Questions.Add(q);
                                    break;
                            }
                        }
                    }
                }
            }

            return ret;
        }
    }
}
