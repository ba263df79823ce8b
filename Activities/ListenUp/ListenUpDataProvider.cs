/*
 * Builds ListenUp question data for a numbered dataset. The question count comes from a fixed
 * table in code. For datasets 7 and above, the dataset's JSON is read through the dynamic data
 * provider and each question dictionary is converted into a typed record. The constructor that
 * takes JSON loads it into the provider, so later dataset lookups can read from it.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ListenUp
{
    public class ListenUpDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private Dictionary<string, object>[] _questionData;

        public ListenUpDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            this._dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Runs the other constructor first, so the provider is already stored when the JSON is
        /// loaded into it.
        /// </summary>
        public ListenUpDataProvider(string json, IDynamicDataProvider dynamicDataProvider):this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Datasets 1 to 6 give 6 questions and 7 to 9 give 10; any other number, such as 0 or 10,
        /// gives 0.
        /// </summary>
        public int GetNumberOfQuestions(int dataset)
        {
            var numOfQuestions = 0;

            switch (dataset)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    numOfQuestions = 6;
                    break;
                case 7:
                case 8:
                case 9:
                    numOfQuestions = 10;
                    break;
            }

            return numOfQuestions;
        }

        public ListenUpDataPOCOs GetDatasetData(int dataset)
        {
            // Any dataset below 7, including zero and negatives, returns an empty object without
            // reading the provider.
            if (dataset < 7)
            {
                return new ListenUpDataPOCOs();
            }

            var datasetData = _dynamicDataProvider.GetDatasetJson(dataset);
            var datasetNum = Convert.ToInt32(datasetData["Dataset"]);
            // Replaced on each call, so the field holds only the most recently read dataset.
            _questionData = _dynamicDataProvider.ToArrayOfDictionaries(datasetData["QuestionData"]);

            var listenUpPoco = new ListenUpDataPOCOs()
            {
                Dataset = datasetNum,
                QuestionData = GetQuestionData(_questionData)
            };
            return listenUpPoco;
        }

        /// <summary>
        /// Every dictionary must hold all six keys, since a missing key makes the indexer throw;
        /// records keep the input order.
        /// </summary>
        private List<ListenUpQuestionData> GetQuestionData(Dictionary<string, object>[] targets)
        {
            var listenUpQuestionData = new List<ListenUpQuestionData>();
            foreach (var target in targets)
            {
                listenUpQuestionData.Add(new ListenUpQuestionData()
                {
                    QuestionNum = Convert.ToInt32(target["QuestionNum"]),
                    QuestionText = Convert.ToString(target["QuestionText"]),
                    AnswerText = Convert.ToString(target["AnswerText"]),
                    DistractorOne = Convert.ToString(target["DistractorOne"]),
                    DistractorTwo = Convert.ToString(target["DistractorTwo"]),
                    PassInfo = Convert.ToString(target["PassInfo"]),
                });
            }

            return listenUpQuestionData;
        }


    }
}
