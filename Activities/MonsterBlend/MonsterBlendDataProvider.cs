/*
 * Builds MonsterBlend dataset objects from JSON held by an IDynamicDataProvider. The provider
 * either arrives already loaded or is loaded from a JSON string in the second constructor.
 * GetDatasetData fetches one dataset's JSON and reads its "Questions" array. AddQuestionsToList
 * then turns each usable entry into a MonsterBlendQuestionData.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.MonsterBlend
{
    public class MonsterBlendDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;


        public MonsterBlendDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }


        /// <summary>
        /// Loads the JSON into the shared provider, so GetDatasetData can be called right after
        /// construction.
        /// </summary>
        public MonsterBlendDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }


        public MonsterBlendDatasetData GetDatasetData(int dataset)
        {
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
            var datasetData = new MonsterBlendDatasetData()
            {
                DatasetNumber = dataset,
                Questions = new List<MonsterBlendQuestionData>()
            };

            // The dataset must contain a "Questions" key; Dictionary indexing throws
            // KeyNotFoundException if it is absent.
            var questionFolder = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["Questions"]);

            AddQuestionsToList(datasetData.Questions, questionFolder);

            return datasetData;
        }


        private void AddQuestionsToList(List<MonsterBlendQuestionData> questionList, Dictionary<string, object>[] jsonObjects)
        {
            // Entries whose TargetText is null or not a string are skipped silently. The
            // distractor texts only become null when they are not strings, and Convert.ToInt32
            // turns a null QuestionNumber into 0.
            foreach (var j in jsonObjects)
            {
                var targetText = j["TargetText"] as string;
                if (targetText != null)
                {
                    questionList.Add(new MonsterBlendQuestionData()
                    {
                        QuestionNumber = System.Convert.ToInt32(j["QuestionNumber"]),
                        TargetText = targetText,
                        Distractor1Text = j["Distractor1Text"] as string,
                        Distractor2Text = j["Distractor2Text"] as string,
                        PhonemeTexts = _dynamicDataProvider.ToStringList(j["PhonemeTexts"]),
                    });
                }
            }
        }

    }
}
