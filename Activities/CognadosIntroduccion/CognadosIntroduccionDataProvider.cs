/*
 * Builds a typed cognate dataset from a dynamic data source. Either constructor stores the
 * injected provider, and the JSON overload also loads data into it first. GetDatasetData then
 * fetches one dataset's dictionary, reads its number, and walks each question's items to fill one
 * cognate entry per question.
 */
namespace Imagine.Activities.CognadosIntroduccion
{
    using System;
    using QuaviTix.DynamicDataPOCOs;
    using Imagine.Interface.Framework;

    public class CognadosIntroduccionDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public CognadosIntroduccionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor so the field is set before LoadJson runs, leaving the
        /// provider holding this JSON for later GetDatasetData calls.
        /// </summary>
        public CognadosIntroduccionDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public CognadosIntroduccionDatasetData GetDatasetData(int dataset)
        {
            var datasetDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
            // Convert.ToInt32 accepts the boxed value whether it is stored as a number or as a
            // numeric string.
            var datasetNumber = Convert.ToInt32(datasetDictionary["Dataset"]);
            var result = new CognadosIntroduccionDatasetData
            {
                DatasetNum = datasetNumber
            };

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetDictionary["QuestionInfos"]);
            // When QuestionInfos converts to null, the result keeps its dataset number but gets no
            // cognates added.
            if (questionInfos != null)
            {
                foreach (var questionInfo in questionInfos)
                {
                    var cognateData = new CognadosIntroduccionCognateData();

                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                    if (questionItems != null)
                    {
                        foreach (var questionItem in questionItems)
                        {
                            // Items are matched on their Description text; an unmatched
                            // description is ignored, and a later item with the same description
                            // overwrites an earlier one. "as string" gives null when Text is not a
                            // string.
                            switch (questionItem["Description"].ToString())
                            {
                                case "Spanish Cognate":
                                    cognateData.SpanishCognate = questionItem["Text"] as string;
                                    break;
                                case "Spanish Cognate Audio":
                                    cognateData.SpanishCognateAudio = questionItem["Text"] as string;
                                    break;
                                case "English Cognate":
                                    cognateData.EnglishCognate = questionItem["Text"] as string;
                                    break;
                                case "English Cognate Audio":
                                    cognateData.EnglishCognateAudio = questionItem["Text"] as string;
                                    break;
                                case "Icon Filename":
                                    cognateData.CognateIconFilename = questionItem["Text"] as string;
                                    break;
                                case "Skill Name":
                                    cognateData.SkillName = questionItem["Text"] as string;
                                    break;
                            }
                        }
                        // A question whose QuestionItems is null adds no entry, while one whose
                        // items match no case still adds an entry with every field null.
                        result.Cognates.Add(cognateData);
                    }
                }
            }
            return result;
        }
    }
}
