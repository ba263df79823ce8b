/*
 * Reads one dataset of the syllable practice from the dynamic data provider and packs it into the
 * AlphabetBlackout data shape, so the blackout game can run on syllables. The JSON constructor
 * loads the text into the provider first. GetDatasetData then converts the color pattern to an
 * integer and turns each target's entry into a list of strings.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SilabasPractica
{
    public class SilabasPracticaDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SilabasPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public SilabasPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            // Loading here means GetDatasetData reads from this JSON rather than from whatever the
            // provider held before.
            _dynamicDataProvider.LoadJson(json);
        }

        public AlphabetBlackoutData GetDatasetData(int dataset)
        {
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
            var datasetData = new AlphabetBlackoutData { 
                                                            Dataset = dataset, 
                                                            ColorPattern = System.Convert.ToInt32(datasetJson["ColorPattern"]),
                                                            TargetAndDistractors = GetTargetData(datasetJson["TargetAndDistractors"])
                                                        };

            return datasetData;
        }

        private Dictionary<string, List<string>> GetTargetData(object rawData)
        {
            var targetData = new Dictionary<string, List<string>>();

            var pairs = (Dictionary<string, object>)_dynamicDataProvider.ToDictionary(rawData);
            foreach (var pair in pairs)
            {
                // Each JSON key becomes a target and its array becomes that target's list. The
                // keys come from a dictionary, so Add cannot meet a duplicate.
                targetData.Add(System.Convert.ToString(pair.Key), _dynamicDataProvider.ToStringArray(pair.Value).ToList());
            }

            return targetData;
        }
    }
}
