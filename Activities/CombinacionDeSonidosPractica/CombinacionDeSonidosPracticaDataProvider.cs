/*
 * Supplies word data for the sound practice in the same dataset type the syllable practice uses.
 * GetDatasetData reads neither the loaded JSON nor its dataset argument. It always returns dataset
 * 1, with one word split into four single-letter sounds.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.CombinacionDeSonidosPractica
{
    public class CombinacionDeSonidosPracticaDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public CombinacionDeSonidosPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public CombinacionDeSonidosPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public CombinacionDeSilabasPracticaDatasetData GetDatasetData(int dataset)
        {
            var datasetData = new CombinacionDeSilabasPracticaDatasetData()
            {
                DatasetNum = 1,
                Words = new List<CombinacionDeSilabasPracticaWordData>(),
            };
            // NumOfSyllables counts sounds here: four letters fill One through Four. SkillName is
            // left unset.
            var wordData = new CombinacionDeSilabasPracticaWordData()
            {
                TargetWord = "cuna",
                NumOfSyllables = 4,
                One = "c",
                Two = "u",
                Three = "n",
                Four = "a",
            };
            datasetData.Words.Add(wordData);
            return datasetData;
        }
    }
}
