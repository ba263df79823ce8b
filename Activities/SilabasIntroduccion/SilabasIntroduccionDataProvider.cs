/*
 * Supplies per-dataset settings for the syllable introduction activity by reading a loaded JSON
 * dataset into a SilabasIntroduccionDatasetData and adding fixed rotation angles and screen points
 * chosen by dataset number. GetDatasetData is the entry point. It reads the "Dataset" value from
 * the dataset's JSON and passes that number, not the requested index, to the three layout lookups.
 * It then fills the target word, grayed-out vowel and review syllables from the question items.
 * JSON must already be in the shared IDynamicDataProvider before GetDatasetData runs, either
 * loaded by the string constructor or loaded beforehand.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using QuaviTix;

namespace Imagine.Activities.SilabasIntroduccion
{
    public class SilabasIntroduccionDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        public SilabasIntroduccionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }
        /// <summary>
        /// Chains to the other constructor first so the field is assigned before LoadJson is called
        /// on it.
        /// </summary>
        public SilabasIntroduccionDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }
        /// <summary>
        /// TargetWord, GrayedOutVowel and ReviewScreenSyllables keep their defaults when
        /// QuestionInfos or QuestionItems is missing, while the three layout lists are filled in
        /// either case.
        /// </summary>
        public QuaviTix.DynamicDataPOCOs.SilabasIntroduccionDatasetData GetDatasetData(int dataset)
        {
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
            // The layout lookups use this JSON value rather than the dataset argument.
            // Convert.ToInt32 turns a null value into 0, which falls to the default layouts, and
            // throws on a non-numeric string.
            var datasetNum = Convert.ToInt32(datasetJson["Dataset"]);

            var dataObj = new QuaviTix.DynamicDataPOCOs.SilabasIntroduccionDatasetData
            {
                DatasetNum = datasetNum,
                LetterRotation = GetRotationAngleForLetters(datasetNum),
                LetterLocationsRotated = GetRotatedLetterlocation(datasetNum),
                LetterColliderLocations= GetRotatedLetterColliderlocation(datasetNum)
            };


            var questionInfosJson = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["QuestionInfos"]);
            if(questionInfosJson != null)
                foreach (var questionInfo in questionInfosJson)
                {
                    // A fresh list is made for each question info and assigned after that info's
                    // items are read, so the syllables of the last info that has items are the
                    // ones kept.
                    List<string> reviewScreenSyllables = new List<string>();
                    var questionItemsJson = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                    if (questionItemsJson != null)
                    {
                        foreach (var item in questionItemsJson)
                        {
                            // Each matching item overwrites TargetWord and GrayedOutVowel, so the
                            // last one wins, and any other description is ignored. ReviewScreen1
                            // to ReviewScreen5 are appended in the order the items appear, not by
                            // their number, so items ReviewScreen2 then ReviewScreen1 give [second
                            // text, first text]. The as cast stores null when Text is not a
                            // string.
                            switch (item["Description"].ToString())
                            {
                                case "TargetWord":
                                    dataObj.TargetWord = item["Text"] as string;
                                    break;
                                
                                case "GrayedOutVowel":
                                    dataObj.GrayedOutVowel = item["Text"] as string;
                                    break;

                                case "ReviewScreen1":
                                    reviewScreenSyllables.Add(item["Text"] as string);
                                    break;

                                case "ReviewScreen2":
                                    reviewScreenSyllables.Add(item["Text"] as string);
                                    break;

                                case "ReviewScreen3":
                                    reviewScreenSyllables.Add(item["Text"] as string);
                                    break;

                                case "ReviewScreen4":
                                    reviewScreenSyllables.Add(item["Text"] as string);
                                    break;

                                case "ReviewScreen5":
                                    reviewScreenSyllables.Add(item["Text"] as string);
                                    break;
                                
                            }
                        }
                        dataObj.ReviewScreenSyllables = reviewScreenSyllables;
                    }
                }
            return dataObj;
        }

        /// <summary>
        /// Returns four angles per dataset. Datasets 1 and 3 share one set and 2 and 4 share
        /// another, and any other number gets all zeros. A new list is built on every call, so
        /// callers may change it freely.
        /// </summary>
        public List<int> GetRotationAngleForLetters(int dataset)
        {
            switch (dataset)
            {
                case 1:
                    return new List<int> { 25, 25, 25, -23 };

                case 2:
                    return new List<int> { 0, 24, 27, -20 };

                case 3:
                    return new List<int> { 25, 25, 25, -23 };

                case 4:
                    return new List<int> { 0, 24, 27, -20 };


                default:
                    return new List<int> { 0, 0, 0, 0 };
            }
        }

        /// <summary>
        /// Returns four points per dataset, and any dataset number other than 1 to 4 gets the same
        /// points as dataset 1.
        /// </summary>
        public List<Point> GetRotatedLetterlocation(int dataset)
        {
            switch (dataset)
            {
                case 1:
                    
                    return new List< Point>
                    { new Point(424, 347),
                      new Point(93, 320),
                      new Point(575, 285),
                      new Point(267, 278),
                    };

                case 2:
                    return new List<Point>
                    { new Point(409, 347),
                      new Point(105, 284),
                      new Point(572, 273),
                      new Point(240, 275),
                    };

                case 3:
                    return new List<Point>
                    { new Point(409, 347),
                      new Point(110, 316),
                      new Point(575, 285),
                      new Point(240, 275),
                    };

                case 4:
                    return new List<Point>
                    { new Point(454, 311),
                    new Point(113, 322),
                    new Point(574, 251),
                    new Point(264, 271),
                    
                    };

                default:
                return new List <Point>
                    { new Point(424, 347),
                      new Point(93, 320),
                      new Point(575, 285),
                      new Point(267, 278),
                    };
            }
        }

        /// <summary>
        /// Follows the same pattern as the rotated locations, with four points per dataset and a
        /// default that repeats dataset 1.
        /// </summary>
        public List<Point> GetRotatedLetterColliderlocation(int dataset)
        {
            switch (dataset)
            {
                case 1:
                    return new List<Point>
                    { new Point(155, 119),
                    new Point(286, 116),
                    new Point(400, 116),
                    new Point(524, 116),

                    };

                case 2:
                    return new List<Point>
                    { new Point(182, 117),
                      new Point(317, 73),
                      new Point(370, 115),
                      new Point(497, 117),
                    };

                case 3:
                    return new List<Point>
                    { new Point(155, 119),
                      new Point(292, 116),
                      new Point(375, 116),
                      new Point(505, 116),

                    };

                case 4:
                    return new List<Point>
                    { new Point(258, 78),
                      new Point(317, 115),
                      new Point(412, 73),
                      new Point(465, 117),
                    };

                default:
                    return new List<Point>
                    { new Point(155, 119),
                      new Point(286, 116),
                      new Point(400, 116),
                      new Point(524, 116),
                    };
            }
        }
    }
}
