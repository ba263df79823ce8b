/*
 * Turns one dataset from the dynamic data source into a PalabrasCompuestasPracticaDatasetData for
 * the practice activity. A provider is injected, and the JSON constructor loads content into it
 * first. GetDatasetData then reads the dataset number and walks each question info. For each one
 * it maps the question items, by their Description label, onto one PalabrasCompuestasPracticaData
 * entry, adding entries in source order.
 */
using System;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.PalabrasCompuestasPractica
{
    public class PalabrasCompuestasPracticaDataProvider
    {
        /// <summary>
        /// Every lookup goes through this provider, so GetDatasetData can only see what was loaded
        /// into it before the call.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public PalabrasCompuestasPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the single-argument constructor first, so the field is set before LoadJson
        /// runs on it; with the other constructor, loading is left to the caller.
        /// </summary>
        public PalabrasCompuestasPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public PalabrasCompuestasPracticaDatasetData GetDatasetData(int dataset)
        {
            var datasetResult = _dynamicDataProvider.GetDatasetJson(dataset);
            // Convert.ToInt32 accepts a boxed number or a numeric string, and throws
            // FormatException on non-numeric text.
            var datasetNumber = Convert.ToInt32(datasetResult["Dataset"]);
            var datasetData = new PalabrasCompuestasPracticaDatasetData { DatasetNum = datasetNumber };

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetResult["QuestionInfos"]);

            // When the conversion gives null, the result keeps only its dataset number and no
            // entries.
            if (questionInfos != null)
            {
                foreach (var questionInfo in questionInfos)
                {
                    var data = new PalabrasCompuestasPracticaData();

                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);

                    // A question whose item list is null adds no entry, so Data can hold fewer
                    // entries than there are question infos.
                    if (questionItems != null)
                    {
                        foreach (var item in questionItems)
                        {
                            var description = item["Description"];

                            // Matching is exact and case-sensitive, and labels not listed here are
                            // skipped. A label repeated within one question overwrites the earlier
                            // value: items labelled Word, then Word again, keep the second Text.
                            switch (description.ToString())
                            {
                                case "Dataset Name": // metadata
                                    // The as cast leaves the field null, instead of throwing, when
                                    // Text is not a string.
                                    data.DatasetName = item["Text"] as string;
                                    break;
                                case "Lesson Name": // metadata
                                    data.LessonName = item["Text"] as string;
                                    break;
                                case "Word":
                                    data.Word = item["Text"] as string;
                                    break;
                                case "Translation":
                                    data.Translation = item["Text"] as string;
                                    break;
                                case "First Word":
                                    data.FirstWord = item["Text"] as string;
                                    break;
                                case "First Word (English)":
                                    data.FirstWordEng = item["Text"] as string;
                                    break;
                                case "First Word Audio":
                                    data.FirstWordAudio = item["Text"] as string;
                                    break;
                                case "Second Word":
                                    data.SecondWord = item["Text"] as string;
                                    break;
                                case "Second Word (English)":
                                    data.SecondWordEng = item["Text"] as string;
                                    break;
                                case "Second Word Audio":
                                    data.SecondWordAudio = item["Text"] as string;
                                    break;
                                case "Explanation":
                                    data.Explanation = item["Text"] as string;
                                    break;
                                case "First Word Type":
                                    data.FirstWordType = item["Text"] as string;
                                    break;
                                case "Second Word Type":
                                    data.SecondWordType = item["Text"] as string;
                                    break;
                            }
                        }

                        // The entry is added only after all of its items are read, so it is
                        // complete when stored.
                        datasetData.Data.Add(data);
                    }
                }
            }

            return datasetData;
        }
    }

}
