/*
 * Reads one dataset from the JSON held by the dynamic data provider and turns it into a
 * RimasPracticaDatasetData with one RimasPracticaData page per level listed under QuestionInfos.
 * Inside each level, every QuestionItems entry is matched by its Description string to a page
 * field, which receives the entry's Text value. The two-argument constructor loads the JSON before
 * any read; with the one-argument constructor the provider must already hold the JSON when
 * GetDatasetData is called.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.RimasPractica
{
    /// <summary>
    /// Replaces StaticDataProvider, converting JSON to POCOs for use in the activity consisting of the following JSON configuration:
    /// Questions.Stories[Datasets].QuestionInfos[Levels].Items[]
    /// The class RimasPracticaDataProvider is a wrapper for the class IDynamicDataProvider
    /// </summary>
    public class RimasPracticaDataProvider
    {
        /// <summary>
        /// Every read in GetDatasetData goes through this provider, so it must hold the JSON the
        /// activity was configured with.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public RimasPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public RimasPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            // The chained constructor has already stored the provider, so LoadJson runs on the
            // assigned field.
            _dynamicDataProvider.LoadJson(json);
        }

        public RimasPracticaDatasetData GetDatasetData(int dataset)
        {
            // json node corresponding to the dataset
            Dictionary<string, object> jsonDataset = _dynamicDataProvider.GetDatasetJson(dataset);
            // The dataset node must contain a "Dataset" key; a missing key makes the dictionary
            // indexer throw KeyNotFoundException.
            int numDataset = Convert.ToInt32(jsonDataset["Dataset"]);
            // dataset
            var datasetData = new RimasPracticaDatasetData() { DatasetNum = numDataset };

            // the level arrays
            Dictionary<string, object>[] jsonLevels = _dynamicDataProvider.ToArrayOfDictionaries((jsonDataset["QuestionInfos"]));


            // create a list of pages
            if (jsonLevels != null) {
                // Pages are added in the same order as the level array, one page at most per
                // level.
                foreach (Dictionary<string, object> level in jsonLevels)
                {
                    // create a page
                    var rimasPracticaData = new RimasPracticaData();
                    //load the names into the story class
                    Dictionary<string, object>[] jsonQuestion = _dynamicDataProvider.ToArrayOfDictionaries(level["QuestionItems"]);
                    // A level whose QuestionItems converts to null adds no page, so the page count
                    // can be lower than the level count.
                    if (jsonQuestion != null) {
                        foreach (Dictionary<string, object> item in jsonQuestion)
                        {
                            // Descriptions that match no case are ignored. If a description
                            // appears twice, the later item overwrites the field.
                            switch(item["Description"].ToString())
                            {
                                case "Rhyme":
                                    // The "as string" cast gives null when Text is not a string,
                                    // and the field is then left null.
                                    rimasPracticaData.Rhyme = item["Text"] as string;
                                    break;
                                case "Rhyme (English)":
                                    rimasPracticaData.RhymeEng = item["Text"] as string;
                                    break;
                                case "Match":
                                    rimasPracticaData.Match = item["Text"] as string;
                                    break;
                                case "Match (English)":
                                    rimasPracticaData.MatchEng = item["Text"] as string;
                                    break;
                                case "Distractor 1":
                                    rimasPracticaData.Distractor1 = item["Text"] as string;
                                    break;
                                case "Distractor 1 (English)":
                                    rimasPracticaData.Distractor1Eng = item["Text"] as string;
                                    break;
                                case "Distractor 2":
                                    rimasPracticaData.Distractor2 = item["Text"] as string;
                                    break;
                                case "Distractor 2 (English)":
                                    rimasPracticaData.Distractor2Eng = item["Text"] as string;
                                    break;
                                case "Skill Name":
                                    rimasPracticaData.SkillName = item["Text"] as string;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The page is added even when no description matched, and all its text
                        // fields are then unset.
                        datasetData.Data.Add(rimasPracticaData);
                    }
                }
            }
            // return the dataset
            return datasetData;
        }
    }
}
