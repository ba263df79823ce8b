/*
 * Turns one dataset's JSON, read through the injected IDynamicDataProvider, into an
 * ExcellentEditorData object. GetDatasetData reads the Dataset number, then walks QuestionInfos
 * and builds one QuestionData per entry from that entry's QuestionItems. Each item is routed first
 * by its numeric QuestionItemType and then, for most types, by its Description string, which
 * decides the QuestionData field that receives its Text. The JSON constructor loads data into the
 * provider during construction, so GetDatasetData can be called right away.
 */
using System;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ExcellentEditor
{
    public class ExcellentEditorDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public ExcellentEditorDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor first, so _dynamicDataProvider is already assigned when
        /// LoadJson is called on it.
        /// </summary>
        public ExcellentEditorDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        #region IDynamicDataProvider implementation

        public ExcellentEditorData GetDatasetData(int dataset)
        {
            var intial = _dynamicDataProvider.GetDatasetJson(dataset);
            // Dataset goes through Convert.ToInt32, so any value convertible to int is accepted,
            // such as a long or a numeric string, while a non-numeric string throws
            // FormatException.
            var returnVal = new ExcellentEditorData()
                {
                    Dataset = Convert.ToInt32(intial["Dataset"]),
                };
            var questionData = _dynamicDataProvider.ToArrayOfDictionaries(intial["QuestionInfos"]);
            // With no question entries the result carries only the Dataset number, and no
            // QuestionData is added.
            if (questionData == null)
            {
                return returnVal;
            }
            foreach (var x in questionData)
            {
                var factQuestion = new ExcellentEditorData.QuestionData();
                var questions = _dynamicDataProvider.ToArrayOfDictionaries(x["QuestionItems"]);
                // An entry without QuestionItems still adds an empty QuestionData, so
                // QuestionDatas keeps one element per QuestionInfos entry, in the same order.
                if (questions == null)
                {
                    returnVal.QuestionDatas.Add(factQuestion);
                    continue;
                }
                foreach (var items in questions)
                {
                    var i = items["QuestionItemType"];
                    var itemType = Convert.ToInt32(i);
                    // Image items and type codes not listed here are skipped, and a Description
                    // not listed under its type leaves every field unchanged.
                    switch (itemType)
                    {
                        case (int)ExcellentEditorEnums.QuestionType.Image:
                            break;
                        case (int)ExcellentEditorEnums.QuestionType.FunFact:
                            // FunFact is the only type taken without looking at Description. If
                            // several items map to the same field, the last one read wins.
                            factQuestion.FunFact = items["Text"] as string;
                            break;
                        case (int)ExcellentEditorEnums.QuestionType.ObjectPoint:
                            // The as-string casts yield null instead of throwing, so a non-string
                            // Description matches no case, and a non-string Text sets the field to
                            // null.
                            switch (items["Description"] as string)
                            {
                                case "Mistake1Fix":
                                    factQuestion.Mistake1Fix = items["Text"] as string;
                                    break;
                                case "Mistake2Fix":
                                    factQuestion.Mistake2Fix = items["Text"] as string;
                                    break;
                            }  
                            break;
                        case (int)ExcellentEditorEnums.QuestionType.Text:
                            switch (items["Description"] as string)
                            {
                                case "Mistake1Type":
                                    factQuestion.Mistake1Type = items["Text"] as string;
                                    break;
                                case "Mistake2Type":
                                    factQuestion.Mistake2Type = items["Text"] as string;
                                    break;
                                case "Mistake1AudioFeedback":
                                    factQuestion.Mistake1AudioFeedback = items["Text"] as string;
                                    break;
                                case "Mistake2AudioFeedback":
                                    factQuestion.Mistake2AudioFeedback = items["Text"] as string;
                                    break;
                                case "Mistake1VideoFeedback":
                                    factQuestion.Mistake1VideoFeedback = items["Text"] as string;
                                    break;
                                case "Mistake2VideoFeedback":
                                    factQuestion.Mistake2VideoFeedback = items["Text"] as string;
                                    break;
                                case "FunFactImage1":
                                    factQuestion.FunFactImage1 = items["Text"] as string;
                                    break;
                                case "FunFactImage2":
                                    factQuestion.FunFactImage2 = items["Text"] as string;
                                    break;
                            }
                            break;
                        case (int)ExcellentEditorEnums.QuestionType.Word:
                            switch (items["Description"] as string)
                            {
                                case "Mistake1Skill":
                                    factQuestion.Mistake1Skill = items["Text"] as string;
                                    break;
                                case "Mistake2Skill":
                                    factQuestion.Mistake2Skill =  items["Text"] as string;
                                    break;
                            }
                            break;
                    }
                }
                returnVal.QuestionDatas.Add(factQuestion);
            }
            return  returnVal;
        }

        #endregion
    }
}
