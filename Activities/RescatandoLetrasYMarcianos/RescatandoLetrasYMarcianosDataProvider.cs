/*
 * Reads one dataset of the letter-rescue activity from JSON into a typed record: the dataset
 * number, the target letter, the target audio name and four distractor letters. It can wrap a
 * provider that already holds the JSON, or load a given JSON string into it first.
 */
using System;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.RescatandoLetrasYMarcianos
{
    public class RescatandoLetrasYMarcianosDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public RescatandoLetrasYMarcianosDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public RescatandoLetrasYMarcianosDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public RescatandoLetrasYMarcianosDatasetData GetDatasetData(int dataset)
        {
            var jsonDataset = _dynamicDataProvider.GetDatasetJson(dataset);

            var datasetData = new RescatandoLetrasYMarcianosDatasetData
            {
                DatasetNum = Convert.ToInt32(jsonDataset["DatasetNum"]),
                TargetLetter = (string) jsonDataset["TargetLetter"],
                TargetAudio = (string) jsonDataset["TargetAudio"],
                Distractor1 = (string) jsonDataset["Distractor1"],
                Distractor2 = (string) jsonDataset["Distractor2"],
                Distractor3 = (string) jsonDataset["Distractor3"],
                Distractor4 = (string) jsonDataset["Distractor4"]
            };
                

            return datasetData;
        }
    }
}
