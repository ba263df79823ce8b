/*
 * Reads word lists from a dynamic data store, keyed by data set number, and turns them into
 * SoundStretch questions. The JSON constructor loads that data into the store before any lookup
 * can happen. GetQuestionsForDataSet builds on GetWordsForDataSet and makes one question for each
 * word entry, in the same order.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
namespace Imagine.Activities.SoundStretch
{
    public class SoundStretchDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SoundStretchDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }
        public SoundStretchDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public IEnumerable<SoundStretchData> GetWordsForDataSet(int dataSetNum)
        {
            // The key is formatted with the invariant culture, so data set 3 is always looked up
            // as "3", whatever the current locale.
            var set = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));
            // The set must have a "Words" entry and each word entry a "Word" key, or the
            // dictionary indexer throws KeyNotFoundException; the array cast throws if a different
            // type comes back.
            return 
                ((Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(set["Words"])).
                Select(x => new SoundStretchData(){Word = (string)x["Word"]}).ToArray();
        }

        public List<SoundStretchQuestion> GetQuestionsForDataSet(Activity activity, int dataset) {
            return GetWordsForDataSet(dataset).Select(x => new SoundStretchQuestion(activity, x.Word)).ToList();
        }
    }
}
