/*
 * Turns one dataset from the injected dynamic data provider into a SyllableCountData with one
 * QuestionData per question. It copies the dataset number, then walks each question's items and
 * switches on the numeric item type. That fills in the word, the correct answer and the skill
 * name, or routes config items by the first word of their Description. A later item of the same
 * kind overwrites an earlier one, except syllable texts, which are added to a list. The JSON
 * constructor loads data into the provider, so that load comes before any GetDatasetData call.
 */
using System;
using QuaviTix.DynamicDataPOCOs.English;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SyllableCount
{
    public class SyllableCountDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SyllableCountDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The chained constructor stores the provider first, so LoadJson runs on the field that
        /// has just been set.
        /// </summary>
        public SyllableCountDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public SyllableCountData GetDatasetData(int dataset)
        {
            var levelData = _dynamicDataProvider.GetDatasetJson(dataset);
            var syllableCountData = new SyllableCountData { Dataset = Convert.ToInt32(levelData["Dataset"]) };


            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(levelData["QuestionInfos"]);
            // When QuestionInfos converts to null, the result keeps its dataset number but has no
            // questions.
            if (questionInfos != null)
            {
                foreach (var questionInfo in questionInfos)
                {
                    var questionData = new SyllableCountData.QuestionData();


                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                    // A question whose item list converts to null is never added. The Add below
                    // sits inside this check, so such a question is dropped rather than stored
                    // empty.
                    if (questionItems != null)
                    {
                        foreach (var questionItem in questionItems)
                        {
                            var itemType = questionItem["QuestionItemType"];
                            // The stored type code is cast to the enum. A code that matches none
                            // of the cases below is ignored.
                            QuestionItemType currentItemType = (QuestionItemType)Convert.ToInt32(itemType);
                            switch (currentItemType)
                            {
                                case QuestionItemType.Word:
                                    questionData.Word = questionItem["Text"] as string;
                                    break;

                                case QuestionItemType.CorectAnswer:
                                    var ans = questionItem["Text"] as string;
                                    // Convert.ToInt32 turns a null string into 0 and throws
                                    // FormatException for text that is not an integer.
                                    questionData.CorectAnswer = Convert.ToInt32(ans);

                                    break;

                                case QuestionItemType.Config:
                                    var description = questionItem["Description"] as string;
                                    // The first element that SplitSentence returns from the
                                    // Description picks which setting this item fills. Parameters
                                    // not listed below are ignored.
                                    var parameter = description.SplitSentence()[0];
                                    switch (parameter)
                                    {
                                        case "Text":
                                            // Each Text config item appends one entry, so syllable
                                            // texts keep the order in which their items appear.
                                            questionData.SyllableTexts.Add(questionItem["Text"] as string);
                                            break;

                                        case "Display":
                                            // Only the exact value "image and text" shows text.
                                            // Any other value, including null, hides it.
                                            switch (questionItem["Text"] as string)
                                            {
                                                case "image only":
                                                    questionData.ShowText = false;
                                                    break;
                                                case "image and text":
                                                    questionData.ShowText = true;
                                                    break;
                                                default:
                                                    questionData.ShowText = false;
                                                    break;
                                            }
                                            break;

                                        case "Is":
                                            // Only the exact value "Yes" marks the question as a
                                            // demo. Anything else leaves it as not a demo.
                                            switch (questionItem["Text"] as string)
                                            {
                                                case "Yes":
                                                    questionData.IsDemo = true;
                                                    break;
                                                case "No":
                                                    questionData.IsDemo = false;
                                                    break;
                                                default:
                                                    questionData.IsDemo = false;
                                                    break;
                                            }
                                            break;
                                    }
                                    break;

                                case QuestionItemType.SkillName:
                                    questionData.SkillName = questionItem["Text"] as string;
                                    break;
                            }
                        }
                        syllableCountData.QuestionDatas.Add(questionData);
                    }
                }
            }

            return syllableCountData;
        }
    }
}
