/*
 * Reads one numbered dataset from the dynamic data provider and copies its entries into an
 * AlphabetActionData object. GetDatasetData gets the dataset's dictionary and converts each plain
 * field with System.Convert. It passes the TargetWords entry to GetTargetWords, which turns each
 * listed item into an AA_TargetData. The provider is shared, so reads return whatever was loaded
 * into it earlier, including JSON loaded by the json constructor.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.AlphabetAction
{
    public class AlphabetActionDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public AlphabetActionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public AlphabetActionDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            // This overload loads the JSON into the shared provider before any dataset is read, so
            // later reads see this data.
            _dynamicDataProvider.LoadJson(json);
        }

        public AlphabetActionData GetDatasetData(int dataset)
        {
            // Every key read below must be present in the dataset, or the indexer throws
            // KeyNotFoundException.
            Dictionary<string, object> datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);

            // Dataset is read from the JSON rather than taken from the argument. ToInt32 turns a
            // null value into 0 and throws FormatException on non-numeric text.
            var test = new AlphabetActionData
            {
                Dataset = System.Convert.ToInt32(datasetJson["Dataset"]),
                IntroWord = System.Convert.ToString(datasetJson["IntroWord"]),
                TargetWords = GetTargetWords(datasetJson["TargetWords"]),
                UpperX = System.Convert.ToInt32(datasetJson["UpperX"]),
                UpperY = System.Convert.ToInt32(datasetJson["UpperY"]),
                LowerX = System.Convert.ToInt32(datasetJson["LowerX"]),
                LowerY = System.Convert.ToInt32(datasetJson["LowerY"]),
           };

            return test;
        }

        private List<AA_TargetData> GetTargetWords(object targets)
        {
            var targetWords = new List<AA_TargetData>();
            // Each item in the target list is read as a dictionary with TargetLetter and
            // TargetWord keys; a missing key throws KeyNotFoundException.
            foreach ( Dictionary<string, object> v in _dynamicDataProvider.ToEnumberableOfDictionaries(targets))
            {
                // The foreach has already cast each item to this type, so an item of another type
                // throws InvalidCastException before this line runs.
                var target = v as Dictionary<string, object>;
                targetWords.Add(new AA_TargetData
                {
                    TargetLetter = System.Convert.ToString(target["TargetLetter"]),
                    TargetWord = System.Convert.ToString(target["TargetWord"])
                });
            }
            
            // An empty target list yields an empty list, not null.
            return targetWords;
        }

    }
}
