using System;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.AConjugarIntroduccion
{
    /// <summary>
    /// Reads one dataset of conjugation questions into AConjugarIntroduccionDatasetData, one
    /// AConjugarIntroduccionData per question.
    /// </summary>
    public class AConjugarIntroduccionDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// The normal way.
        /// </summary>
        /// <param name="dynamicDataProvider"></param>
        public AConjugarIntroduccionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The testing way.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="dynamicDataProvider"></param>
        public AConjugarIntroduccionDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json); // adds "json" to the dynamicDataProvider using the function LoadJson()
        }

        public AConjugarIntroduccionDatasetData GetDatasetData(int dataset)
        {
            var datasetDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
            // The "Dataset" key must be present in the dataset; the number is copied onto the
            // result as DatasetNum.
            var datasetNum = Convert.ToInt32(datasetDictionary["Dataset"]);
            var res = new AConjugarIntroduccionDatasetData
            {
                DatasetNum = datasetNum
            };

            // A dataset with no questions leaves questionInfos null and returns a result whose
            // Data is not added to.
            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetDictionary["QuestionInfos"]);
            // questionInfos is your Question container that contains all the questions from your json file.

            if (questionInfos != null) // if the container that holds your list of questions is not null
            {
                foreach (var q in questionInfos) // loop through the list of questions 
                {
                    // A new object per question keeps the fields of one question from spilling
                    // into the next.
                    var questionData = new AConjugarIntroduccionData();
                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(q["QuestionItems"]);
                    // questionItems will store your list of question items.
                    
                    if (questionItems != null) // if the list is not null
                    {
                        foreach (var qItem in questionItems) // loop through the list of questions 
                        {
                            // Items with any other Description are skipped, and a repeated
                            // Description overwrites the earlier value, so the last one wins.
                            switch (qItem["Description"].ToString())
                            {
                                case "Skill Name":
                                    // The "as string" cast leaves the field null when Text is not
                                    // a string, instead of throwing.
                                    questionData.SkillName = qItem["Text"] as string;
                                    break;
                                case "Target Verb":
                                    questionData.TargetVerb = qItem["Text"] as string;
                                    break;
                                case "Pronoun":
                                    questionData.Pronoun = qItem["Text"] as string;
                                    break;
                                case "Stem":
                                    questionData.Stem = qItem["Text"] as string;
                                    break;
                                case "Ending":
                                    questionData.Ending = qItem["Text"] as string;
                                    break;
                            }
                        }
                        // You will then store all your questions into the data to be used.
                        res.Data.Add(questionData);
                    }
                }
            }

            return res;
        }
    }
}
