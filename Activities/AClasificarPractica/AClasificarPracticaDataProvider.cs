/*
 * Turns one dataset held by the dynamic data provider into an AClasificarPracticaDatasetData, with
 * one word entry for each question info, filled from the Description/Text pairs of that info's
 * question items. The JSON constructor loads data into the provider up front, so GetDatasetData
 * reads whatever the provider holds when it is called. GetScratchDatasetData builds a fixed list
 * of seven words in two categories and does not use the provider.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.AClasificarPractica
{
    public class AClasificarPracticaDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public AClasificarPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
            
        }

        /// <summary>
        /// Chaining to the other constructor assigns _dynamicDataProvider before LoadJson runs on
        /// it.
        /// </summary>
        public AClasificarPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this (dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// DatasetNum comes from the dataset's own "Dataset" entry, not from the argument, so the
        /// two can differ. A missing "Dataset" or "QuestionInfos" key throws from the dictionary
        /// indexer.
        /// </summary>
        public AClasificarPracticaDatasetData GetDatasetData(int dataset)
        {
            // Get Dataset
            Dictionary<string, object> aDataset = _dynamicDataProvider.GetDatasetJson(dataset);
            // Get Dataset number            
            int datasetNum = System.Convert.ToInt32(aDataset["Dataset"]);

            // Initializer dataset data
            AClasificarPracticaDatasetData aClasificarPracticaDatasetData = new AClasificarPracticaDatasetData
            {
                DatasetNum = datasetNum,
                WordData = new List<AClasificarPracticaWordData>()
            };

            // Get Problem Infos
            Dictionary<string, object>[] problemInfos = _dynamicDataProvider.ToArrayOfDictionaries(aDataset["QuestionInfos"]);

            // When QuestionInfos converts to null, the result still has an empty, non-null
            // WordData list.
            if (problemInfos != null)
            {
                foreach (var problemInfo in problemInfos)
                {
                    // Word data
                    AClasificarPracticaWordData aWordData = new AClasificarPracticaWordData();

                    // get Problem Items
                    Dictionary<string, object>[] problemItems = _dynamicDataProvider.ToArrayOfDictionaries(problemInfo["QuestionItems"]);

                    // A question info whose items convert to null adds no entry, so WordData can
                    // hold fewer entries than there are question infos.
                    if (problemItems != null)
                    {
                        foreach (var item in problemItems)
                        {
                            // Descriptions must match exactly, including case. Unmatched
                            // descriptions are ignored and leave their field null. When two items
                            // share a description, the later one overwrites the earlier. A missing
                            // "Description" key or a null value throws.
                            switch (item["Description"].ToString())
                            {
                                case "Skill Name":
                                    {
                                        // The as cast yields null rather than throwing when Text
                                        // is not a string. The same holds for the other three
                                        // fields.
                                        aWordData.SkillName = item["Text"] as string;
                                        break;
                                    }
                                case "Word":
                                    {
                                        aWordData.Word = item["Text"] as string;
                                        break;
                                    }
                                case "Category":
                                    {
                                        aWordData.Category = item["Text"] as string;
                                        break;
                                    }
                                case "Article Used":
                                    {
                                        // The "Article Used" text is stored in the Artcle field.
                                        aWordData.Artcle = item["Text"] as string;
                                        break;
                                    }
                            }
                        }

                        // The entry is added even when no item matched, so every field can be
                        // null.
                        aClasificarPracticaDatasetData.WordData.Add(aWordData);
                    }
                }
            }
            return aClasificarPracticaDatasetData;
        }

        /// <summary>
        /// Provides scratch dataset data for testing.
        /// </summary>
        /// <returns>Word data</returns>
        public AClasificarPracticaDatasetData GetScratchDatasetData(int dataset)
        {
            // Initializer dataset data
            AClasificarPracticaDatasetData aClasificarPracticaDatasetData = new AClasificarPracticaDatasetData
            {
                DatasetNum = 0,
                WordData = new List<AClasificarPracticaWordData>()
            };

            //FISH
            AClasificarPracticaWordData aWordData = new AClasificarPracticaWordData
            {
                Word = "fish",
                SkillName = "ACP_fish",
                Category = "Animales"
            };
            // Each block makes a new instance before adding it, so the list entries never share
            // one object.
            aClasificarPracticaDatasetData.WordData.Add(aWordData);

            //BIRD
            aWordData = new AClasificarPracticaWordData
            {
                Word = "bird",
                SkillName = "ACP_bird",
                Category = "Animales"

            };
            aClasificarPracticaDatasetData.WordData.Add(aWordData);

            //FROG
            aWordData = new AClasificarPracticaWordData
            {
                Word = "frog",
                SkillName = "ACP_frog",
                Category = "Animales"

            };
            aClasificarPracticaDatasetData.WordData.Add(aWordData);

            //CIRCLE
            aWordData = new AClasificarPracticaWordData
            {
                Word = "circle",
                SkillName = "ACP_circle",
                Category = "Figuras geométricas"

            };
            // The first three words share the category "Animales", and the remaining four share
            // "Figuras geométricas".
            aClasificarPracticaDatasetData.WordData.Add(aWordData);

            //RECTANGLE
            aWordData = new AClasificarPracticaWordData
            {
                Word = "rectangle",
                SkillName = "ACP_rectangle",
                Category = "Figuras geométricas"

            };
            aClasificarPracticaDatasetData.WordData.Add(aWordData);

            //SQUARE
            aWordData = new AClasificarPracticaWordData
            {
                Word = "square",
                SkillName = "ACP_square",
                Category = "Figuras geométricas"

            };
            aClasificarPracticaDatasetData.WordData.Add(aWordData);

            //TRIANGLE
            aWordData = new AClasificarPracticaWordData
            {
                Word = "triangle",
                SkillName = "ACP_triangle",
                Category = "Figuras geométricas"

            };
            aClasificarPracticaDatasetData.WordData.Add(aWordData);


            // Returns DatasetNum 0 and seven entries, whatever dataset value was passed in. None
            // of the entries sets Artcle.
            return aClasificarPracticaDatasetData;
        }

    }
}
