/*
 * Reads one dataset from the dynamic data provider into AlphabetBlackoutData. GetDatasetData reads
 * the color pattern as an integer and passes the TargetAndDistractors entry to GetTargetData.
 * GetTargetData maps each target letter to its list of letters. The json constructor first loads
 * data into the shared provider, so later reads see it.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.AlphabetBlackout
{
    public class AlphabetBlackoutDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public AlphabetBlackoutDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public AlphabetBlackoutDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public AlphabetBlackoutData GetDatasetData(int dataset)
        {
            Dictionary<string, object> datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
            // Dataset comes from the argument, not from the JSON. A missing ColorPattern or
            // TargetAndDistractors key throws KeyNotFoundException.
            var abData = new AlphabetBlackoutData
            {
                Dataset = dataset,
                ColorPattern = System.Convert.ToInt32(datasetJson["ColorPattern"]),
                TargetAndDistractors = GetTargetData(datasetJson["TargetAndDistractors"]),
            };

            return abData;
        }

        private Dictionary<string, List<string>> GetTargetData(object rawData)
        {
            var retVal = new Dictionary<string, List<string>>();
            // The raw value must convert to a dictionary, or this cast throws.
            var dict = _dynamicDataProvider.ToDictionary(rawData);
            foreach (var pair in dict)
            {
                // Each key is one target letter and its string array the letters for its round; a
                // duplicate key makes Add throw.
                retVal.Add(System.Convert.ToString(pair.Key), ((IEnumerable<string>)_dynamicDataProvider.ToStringArray(pair.Value)).ToList());
            }

            // An empty map in the data yields an empty dictionary.
            return retVal;
        }


    }
}
