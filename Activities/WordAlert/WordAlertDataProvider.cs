/*
 * Turns JSON data sets into arrays of word records: JSON can be loaded into the dynamic data
 * provider at construction, then a set is looked up by its number and each entry of its Words list
 * becomes a word, part of speech and definition.
 */
namespace Imagine.Activities.WordAlert
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Globalization;
    using QuaviTix.DynamicDataPOCOs;
    using Imagine.Interface.Framework;

    public class WordAlertDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public WordAlertDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public WordAlertDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public WordAlertData[] GetWordsForDataSetJson(int dataSetNum)
        {
            // Invariant culture turns set 3 into key "3" whatever the locale.
            var set = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));
            // A missing Words key or entry key throws KeyNotFoundException.
            return ((Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(set["Words"]))
                .Select(x => new WordAlertData
                {
                    Word = (string)x["Word"],
                    PartOfSpeech = (string)x["PartOfSpeech"],
                    Definition = (string)x["Definition"],
                }
            ).ToArray();
        }
    }
}
