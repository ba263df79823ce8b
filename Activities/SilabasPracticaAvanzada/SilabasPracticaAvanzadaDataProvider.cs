/*
 * Turns one dataset of the advanced syllable practice JSON into a list of question records. Each
 * entry of QuestionInfos becomes one record. Each of that entry's QuestionItems fills one field,
 * chosen by the item's Description, with its Text value. The dataset number is read from the
 * JSON's own Dataset field, not from the argument used to look the dataset up.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SilabasPracticaAvanzada
{
    public class SilabasPracticaAvanzadaDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SilabasPracticaAvanzadaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public SilabasPracticaAvanzadaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public SilabasPracticaAvanzadaDatasetData GetDatasetData(int dataset)
        {
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);

            var datasetNum = System.Convert.ToInt32(datasetJson["Dataset"]);
            var datasetData = new SilabasPracticaAvanzadaDatasetData { DatasetNum = datasetNum };

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["QuestionInfos"]);
            // When the conversion yields null, no records are added and the dataset is returned
            // with only its number set.
            if (questionInfos != null)
            {
                foreach (var inf in questionInfos)
                {
                    var data = new SilabasPracticaAvanzadaData();
                    Dictionary<string, object>[] questionItems = _dynamicDataProvider.ToArrayOfDictionaries(inf["QuestionItems"]);
                    if (questionItems != null)
                    {
                        foreach (var item in questionItems)
                        {
                            // Description is matched exactly, so "Button 1" fills Button1 and
                            // "Target 8" fills Target8. Any other text hits the default, whose
                            // continue moves on to the next item. If two items share a
                            // Description, the later Text wins.
                            var key = item["Description"];
                            switch (key.ToString())
                            {
                                case "Button 1":
                                    // The as cast leaves the field null when Text is not a string.
                                    data.Button1 = item["Text"] as string;
                                    break;
                                case "Button 2":
                                    data.Button2 = item["Text"] as string;
                                    break;
                                case "Button 3":
                                    data.Button3 = item["Text"] as string;
                                    break;
                                case "Button 4":
                                    data.Button4 = item["Text"] as string;
                                    break;
                                case "Target 1":
                                    data.Target1 = item["Text"] as string;
                                    break;
                                case "Target 2":
                                    data.Target2 = item["Text"] as string;
                                    break;
                                case "Target 3":
                                    data.Target3 = item["Text"] as string;
                                    break;
                                case "Target 4":
                                    data.Target4 = item["Text"] as string;
                                    break;
                                case "Target 5":
                                    data.Target5 = item["Text"] as string;
                                    break;
                                case "Target 6":
                                    data.Target6 = item["Text"] as string;
                                    break;
                                case "Target 7":
                                    data.Target7 = item["Text"] as string;
                                    break;
                                case "Target 8":
                                    data.Target8 = item["Text"] as string;
                                    break;
                                case "Skill Name":
                                    data.SkillName = item["Text"] as string;
                                    break;
                                default:
                                    continue;
                            }
                        }
                        // A record is added whenever QuestionItems converted to a non-null array,
                        // even if no description matched. An empty items array therefore still
                        // adds a record with every field unset.
                        datasetData.Data.Add(data);
                    }
                }
            }
            return datasetData;
        }
    }
}
