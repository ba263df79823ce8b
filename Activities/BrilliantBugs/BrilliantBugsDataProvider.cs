/*
 * Builds a BrilliantBugsData object for one dataset from dictionaries returned by the injected
 * dynamic data provider. The JSON constructor loads data into that provider before any lookup.
 * GetDatasetData reads the dataset number, then walks each question info's item list and produces
 * one Word per list, filling its fields by item type.
 */
using System;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.BrilliantBugs
{
    public class BrilliantBugsDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public BrilliantBugsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor first so the provider field is set before LoadJson uses
        /// it.
        /// </summary>
        public BrilliantBugsDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public BrilliantBugsData GetDatasetData(int dataset)
        {
            var datasetDict = _dynamicDataProvider.GetDatasetJson(dataset);

            // Convert.ToInt32 turns a null value into 0.
            var datasetNumber = Convert.ToInt32(datasetDict["Dataset"]);
            var brilliantBugsData = new BrilliantBugsData
            {
                Dataset = datasetNumber
            };

            var questionsSections = _dynamicDataProvider.ToArrayOfDictionaries(datasetDict["QuestionInfos"]);

            if (questionsSections != null)
            {
                foreach (var questionInfo in questionsSections)
                {
                    var word = new BrilliantBugsData.Word();

                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);

                    // A question info whose item list comes back null adds no Word, so Words can
                    // be shorter than QuestionInfos.
                    if (questionItems != null)
                    {
                        foreach (var questionItem in questionItems)
                        {
                            var ty = questionItem["QuestionItemType"];
                            var type = Convert.ToInt32(ty);
                            // Image and unlisted types change nothing; if two items share a type,
                            // the later text overwrites the earlier, and non-string text becomes
                            // null through the as cast.
                            switch (type)
                            {
                                case 0: // Answer
                                    word.Text = questionItem["Text"] as string;
                                    break;
                                case 4: // Sentence
                                    word.Sentence = questionItem["Text"] as string;
                                    break;
                                case 5: // Image
                                    break;
                                case 6: // Skill
                                    word.SkillName = questionItem["Text"] as string;
                                    break;
                            }
                        }

                        // The Word is added even when no item set any of its fields.
                        brilliantBugsData.Words.Add(word);
                    }
                }
            }
            return brilliantBugsData;
        }

    }
}
