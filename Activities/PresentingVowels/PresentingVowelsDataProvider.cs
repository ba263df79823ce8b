/*
 * Builds a PresentingVowelsData object from one dataset of JSON read through an injected
 * IDynamicDataProvider. The two-argument constructor loads JSON into that provider, which
 * GetDatasetData then queries. GetDatasetData walks the dataset's QuestionInfos and turns each
 * question's QuestionItems into a QuestionData, filling fields by item type.
 */
using System;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Framework;

namespace Imagine.Activities.PresentingVowels
{
    public class PresentingVowelsDataProvider
    {
        #region Private members

        private readonly IDynamicDataProvider _dynamicDataProvider;

        #endregion

        #region Constructor

        public PresentingVowelsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the one-argument constructor first, so _dynamicDataProvider is set before
        /// LoadJson is called on it.
        /// </summary>
        public PresentingVowelsDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the Dataset JsonData data.
        /// </summary>
        /// <param name="dataset">The level data set to return (provides correct Prompt Structure).</param>
        public PresentingVowelsData GetDatasetData(int dataset)
        {
            var datasetData = _dynamicDataProvider.GetDatasetJson(dataset);

            var datasetObject = new PresentingVowelsData
            {
                Dataset = datasetData["Dataset"] as string
            };

            var questions = _dynamicDataProvider.ToArrayOfDictionaries(datasetData["QuestionInfos"]);
            if (questions != null)
            {
                foreach (var question in questions)
                {
                    var section = new PresentingVowelsData.QuestionData();

                    var promptItems = _dynamicDataProvider.ToArrayOfDictionaries(question["QuestionItems"]);

                    // A question whose QuestionItems converts to null is not added at all. An
                    // empty item list still adds an empty QuestionData.
                    if (promptItems != null)
                    {
                        foreach (var questionItem in promptItems)
                        {
                            var questionItemType = questionItem["QuestionItemType"];
                            // A null type value converts to 0, so it is handled as a letter
                            // description. A non-numeric value throws.
                            var promptItemType = Convert.ToInt32(questionItemType);
                            // Item types other than 0, 2 and 4 are ignored.
                            switch (promptItemType)
                            {

                                case 0:
                                    // If several type-0 items appear, the last one wins.
                                    section.TargetLetterDescription = questionItem["Text"] as string;
                                    break;

                                // Only TargetGraphic1 to TargetGraphic3 add words, in item order,
                                // and "n/a" entries are skipped. For example, items "cat", "n/a"
                                // and "hat" give TargetWords ["cat", "hat"].
                                case 2:
                                    var description = questionItem["Description"] as string;
                                    if ((description == "TargetGraphic1") || 
                                        (description == "TargetGraphic2") ||
                                        (description == "TargetGraphic3"))
                                    {
                                        var targetWord = questionItem["Text"] as string;
                                        if (targetWord != "n/a")
                                        {
                                            section.TargetWords.Add(targetWord);
                                        }
                                    }
                                    break;

                                case 4:
                                    // Type-4 items with any other description are ignored. Among
                                    // TargetSound items, the last one wins.
                                    if (questionItem["Description"] as string == "TargetSound")
                                    {
                                        section.TargetSound = questionItem["Text"] as string;
                                    }
                                    break;
                            }
                        }
                        datasetObject.QuestionDatas.Add(section);
                    }
                }
            }
            return datasetObject;
        }
        #endregion
    }

}
