/*
 * Reads one dataset from the dynamic data provider and flattens every question item in it into a
 * single ALeerDatasetData. Each item's Description decides which field its Text goes to. Target
 * words and sentences add up across all questions in file order. The scalar settings are
 * overwritten, so the last item carrying a given Description wins. The json constructor loads the
 * data into the provider first, so GetDatasetData can read from it right away.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ALeer
{
    public class ALeerDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        ///     The normal way.
        /// </summary>
        /// <param name="dynamicDataProvider"></param>
        public ALeerDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        ///     The testing way.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="dynamicDataProvider"></param>
        public ALeerDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json); // adds "json" to the dynamicDataProvider using the function LoadJson()
        }

        public ALeerDatasetData GetDatasetData(int dataset)
        {
            var datasetDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
            // Convert.ToInt32 turns a null value into 0 and throws FormatException when the value
            // is text that is not a number.
            var datasetNum = Convert.ToInt32(datasetDictionary["Dataset"]);
            // Both lists are created here, so the Add calls below never hit null and a dataset
            // with no items still returns two empty lists.
            var res = new ALeerDatasetData
            {
                DatasetNum = datasetNum,
                TargetSentence = new List<string>(),
                TargetWords = new List<string>()
            };

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetDictionary["QuestionInfos"]);
            // questionInfos is your Question container that contains all the questions from your json file.

            if (questionInfos != null)
                foreach (var q in questionInfos)
                {
                    // A question without a QuestionItems list is skipped and adds nothing to the
                    // result.
                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(q["QuestionItems"]);

                    if (questionItems != null)
                        foreach (var qItem in questionItems)
                            switch (qItem["Description"].ToString())
                            {
                                // Descriptions must match exactly, including case, and any other
                                // Description is ignored. "as string" stores null when Text holds
                                // something that is not a string.
                                case "TargetWord":
                                    res.TargetWords.Add(qItem["Text"] as string);
                                    break;
                                case "Sentence":
                                    res.TargetSentence.Add(qItem["Text"] as string);
                                    break;
                                // These settings stay raw strings, and parsing them into numbers
                                // is left to the caller.
                                case "SentenceLength":
                                    res.SentenceRecordingLength = qItem["Text"] as string;
                                    break;
                                case "BackgroundType":
                                    res.BackgroundType = qItem["Text"] as string;
                                    break;
                                case "TypeMouthLocationX":
                                    res.TypeLocationX = qItem["Text"] as string;
                                    break;
                                case "TypeMouthLocationY":
                                    res.TypeLocationY = qItem["Text"] as string;
                                    break;
                                case "Pitch":
                                    res.Pitch = qItem["Text"] as string;
                                    break;
                            }
                }

            return res;
        }
    }
}
