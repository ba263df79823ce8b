/*
 * Reads one dataset from the dynamic data source into the Introduccion data shapes for the test
 * activity. Once the provider is injected or loaded with JSON, GetDatasetData reads the dataset
 * number. It then builds one PalabrasCompuestasIntroduccionWordData per question info, filled from
 * the question items matched by their Description label. The activity sizes its tray from the
 * resulting WordData count: three entries give the three-plank layout, and any other count gives
 * the four-plank one.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.PalabrasCompuestasPrueba
{
    public class PalabrasCompuestasPruebaDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public PalabrasCompuestasPruebaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public PalabrasCompuestasPruebaDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public PalabrasCompuestasIntroduccionDatasetData GetDatasetData(int dataset)
        {
            var datasetResult = _dynamicDataProvider.GetDatasetJson(dataset);

            var datasetNumber = Convert.ToInt32(datasetResult["Dataset"]);

            // WordData is created here, so Count is zero rather than unavailable when no question
            // infos are read.
            var datasetData = new PalabrasCompuestasIntroduccionDatasetData
            {
                DatasetNum = datasetNumber,
                WordData = new List<PalabrasCompuestasIntroduccionWordData>()
            };

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetResult["QuestionInfos"]);

            if (questionInfos != null)
            {
                foreach (var questionInfo in questionInfos)
                {               
                    var data = new PalabrasCompuestasIntroduccionWordData();

                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);

                    // Questions with a null item list are dropped, which lowers WordData.Count.
                    // For example, three question infos with one null list give a count of two,
                    // which switches the activity to its four-plank layout.
                    if (questionItems != null)
                    {
                        foreach (var item in questionItems)
                        {
                            var description = item["Description"];

                            // Unlisted labels are ignored, and a repeated label keeps its last
                            // Text. A Text that is not a string becomes null through the as cast.
                            switch (description.ToString())
                            {
                                case "Skill Name 1":
                                    data.SkillNameParts = item["Text"] as string;
                                    break;
                                case "Skill Name 2":
                                    data.SkillNameMeaning = item["Text"] as string;
                                    break;
                                case "Target Word":
                                    data.TargetWord = item["Text"] as string;
                                    break;
                                case "First Word Part":
                                    data.FirstWordPart = item["Text"] as string;
                                    break;
                                case "Second Word Part":
                                    data.SecondWordPart = item["Text"] as string;
                                    break;
                            }
                        }

                        datasetData.WordData.Add(data);
                    }                   
                }
            }

            return datasetData;
        }
    }

}
