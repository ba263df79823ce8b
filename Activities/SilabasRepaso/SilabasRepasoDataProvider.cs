/*
 * Reads one numbered dataset through the shared dynamic data provider and turns each question into
 * a SilabasRepasoTargetData, matching every item's Description to a field. The JSON constructor
 * loads the data into the provider first, so later GetDatasetData calls read that content.
 */
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SilabasRepaso
{
    public class SilabasRepasoDataProvider
    {
        /// <summary>
        /// Shared with the caller; LoadJson and every read go through this same instance.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SilabasRepasoDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }
        /// <summary>
        /// Runs the single-argument constructor first, so the field is set before LoadJson uses it.
        /// </summary>
        public SilabasRepasoDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public SilabasRepasoDatasetData GetDatasetData(int dataset)
        {
            var datasetData = _dynamicDataProvider.GetDatasetJson(dataset);

            var result = new SilabasRepasoDatasetData
                             {
                                 DatasetNum = System.Convert.ToInt32(datasetData["Dataset"])
                             };

            // When this yields null the result is returned carrying only DatasetNum.
            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetData["QuestionInfos"]);

            if (questionInfos != null)
            {
                foreach (var questionInfo in questionInfos)
                {
                    var tdata = new SilabasRepasoTargetData();

                    var items = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);

                    if (items != null)
                    {
                        foreach (var item in items)
                        {
                            // Each item must have Description and Text keys; a missing key or null
                            // Description stops the read with an exception.
                            var desc = item["Description"];

                            // Descriptions must match exactly; unmatched ones are ignored, and a
                            // repeated Description overwrites the earlier value. A Text that is
                            // not a string becomes null.
                            switch (desc.ToString())
                            {
                                case "Skill Name":
                                    tdata.SkillName = item["Text"] as string;
                                    break;

                                case "Target Syllable":
                                    tdata.TargetSyllable = item["Text"] as string;
                                    break;

                                case "Syllable Location":
                                    tdata.SyllableLocation = item["Text"] as string;
                                    break;

                                case "Target Word":
                                    tdata.TargetWord = item["Text"] as string;
                                    break;
                                
                                case "Distractor One":
                                    tdata.DistractorOne = item["Text"] as string;
                                    break;

                                case "Distractor Two":
                                    tdata.DistractorTwo = item["Text"] as string;
                                    break;

                                case "Distractor Three":
                                    tdata.DistractorThree = item["Text"] as string;
                                    break;

                                default:
                                    break;
                            }
                        }

                        // Added only when the question has an item list, so TargetData can hold
                        // fewer entries than there are questions.
                        result.TargetData.Add(tdata);
                    }
                }
            }

            return result;
        }

    }
}
