/*
 * Builds a SyllableDropData for one dataset from JSON held by an IDynamicDataProvider. The JSON
 * comes either from a provider that already holds it or from the second constructor, which loads
 * it into the provider. GetDatasetData reads the dataset entry, walks its QuestionInfos and each
 * question's QuestionItems, and routes each item by its QuestionItemType. An item becomes the
 * target word, the correct syllable count, a distractor count or the skill name.
 */
using System;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SyllableDrop
{
    public class SyllableDropDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SyllableDropDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The JSON is loaded into the shared provider once here, so every later GetDatasetData
        /// call reads from it.
        /// </summary>
        public SyllableDropDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public SyllableDropData GetDatasetData(int dataset)
        {
            var datasetInfo = _dynamicDataProvider.GetDatasetJson(dataset);

            var d = new SyllableDropData
            {
                Dataset = Convert.ToInt32(datasetInfo["Dataset"]),
            };

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetInfo["QuestionInfos"]);
            // With no question list, the result carries only the Dataset number.
            if (questionInfos == null)
                return d;


            foreach (var questionInfo in questionInfos)
            {
                var qData = new SyllableDropData.QuestionData();
                var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                // A question without items is skipped entirely and is not added to QuestionDatas.
                if (questionItems == null)
                    continue;
                foreach (var y in questionItems)
                {
                    var o = y["QuestionItemType"];
                    int questionItemType = Convert.ToInt32(o);
                    // Unlisted item types are ignored; if a type such as Source appears twice, the
                    // later text overwrites the earlier one.
                    switch (questionItemType)
                    {
                        case (int)QuestionItemType.Source:
                            qData.TargetWord = y["Text"] as string;
                            break;
                        case (int)QuestionItemType.TargetSyllableNumber:
                            int ierr;
                            // Text that does not parse as an int, for example "three", leaves
                            // CorectAnswer as it was.
                            if (int.TryParse(y["Text"] as string, out ierr))
                                qData.CorectAnswer = ierr;

                            break;
                        case (int)QuestionItemType.WrongSyllableNumber:
                            int firrst;
                            // Each parsable WrongSyllableNumber item adds one entry, so duplicate
                            // distractors are kept in item order.
                            if (int.TryParse(y["Text"] as string, out firrst))
                                qData.Distractors.Add(firrst);
                            break;

                        case (int)QuestionItemType.SkillName:
                            qData.SkillName = y["Text"] as string;
                            break;
                    }
                }
                d.QuestionDatas.Add(qData);
            }
            return d;
        }
    }
}
