/*
 * Builds a VowelExplorerData object for one dataset out of dictionary-shaped JSON from an
 * IDynamicDataProvider. The provider can be loaded with JSON at construction. GetDatasetData then
 * reads the dataset's question list and, for each question, routes every item by its numeric
 * QuestionItemType into the skill name, the target word, the distractors or the metadata fields.
 */
using System;
using Imagine.Interface.Framework;
using QuaviTix.DynamicDataPOCOs.English;

namespace Imagine.Activities.VowelExplorer
{
    public class VowelExplorerDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public VowelExplorerDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public VowelExplorerDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            // Runs after the chained constructor has stored the provider, so later GetDatasetData
            // calls read this JSON.
            _dynamicDataProvider.LoadJson(json);
        }

        public VowelExplorerData GetDatasetData(int dataset)
        {
            var dataset1 = _dynamicDataProvider.GetDatasetJson(dataset);
            var vowelExplorerData = new VowelExplorerData{Dataset = Convert.ToInt32(dataset1["Dataset"])};

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(dataset1["QuestionInfos"]);
            // When QuestionInfos converts to null, the result carries only the dataset number and
            // no questions.
            if (questionInfos != null)
            {
                foreach (var qi in questionInfos)
                {
                    var questionData = new VowelExplorerData.QuestionData
                    {
                        QuestionNumber = Convert.ToInt32(qi["QuestionNumber"])
                    };
                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(qi["QuestionItems"]);
                    if (questionItems != null)
                    {
                        foreach (var qitem in questionItems)
                        {
                            var itemType = qitem["QuestionItemType"];
                            var qItemType = Convert.ToInt32(itemType);
                            // Unmatched item types are ignored, and a later item of the same type
                            // overwrites SkillName or Target.
                            switch (qItemType)
                            {
                                case (int)QuestionItemType.SkillName:
                                    questionData.SkillName = qitem["Text"] as string;
                                   break;
                                case (int)QuestionItemType.TargetWord:
                                    questionData.Target = qitem["Text"] as string;
                                    break;
                                case (int)QuestionItemType.DistractorWord:
                                    var s = qitem["Text"] as string;
                                    // Placeholder distractors spelled "n/a" are skipped; for
                                    // example, items "cat", "n/a" and "cot" add only "cat" and
                                    // "cot".
                                    if (s != "n/a")
                                        questionData.Distractors.Add(s);
                                    break;
                                case (int)QuestionItemType.MetaData:
                                    // Descriptions other than these three are ignored; Convert
                                    // throws on QuestionLevel text that is not numeric or IsDemo
                                    // text that is not a boolean.
                                    switch (qitem["Description"] as string)
                                    {
                                        case "QuestionLevel":
                                            questionData.QuestionLevel = Convert.ToInt32(qitem["Text"]);
                                            break;
                                        case "TargetSound":
                                            questionData.TargetSound = qitem["Text"] as string;
                                            break;
                                        case "IsDemo":
                                            questionData.IsDemo = Convert.ToBoolean(qitem["Text"]);
                                            break;
                                    }
                                    break;
                            }
                        }
                        // A question is kept only when its QuestionItems list is non-null;
                        // otherwise it is dropped.
                        vowelExplorerData.QuestionDatas.Add(questionData);
                    }
                }
            }

            return vowelExplorerData;
        }
    }
}
