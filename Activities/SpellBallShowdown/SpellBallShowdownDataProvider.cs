using System.Globalization;
using System.Linq;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SpellBallShowdown
{
    /// <summary>
    /// Be sure to feed the db and call the GetWordsForDataSetJson method
    /// </summary>
    public class SpellBallShowdownDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SpellBallShowdownDataProvider( IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// For testing without db
        /// </summary>
        public SpellBallShowdownDataProvider( string json, IDynamicDataProvider dynamicDataProvider)
          : this(dynamicDataProvider)
        {
            // This loads the JSON into the provider passed in, so any other user of that provider
            // sees the same data.
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Get words for a data set differentiation.
        /// </summary>
        public QuaviTix.DynamicDataPOCOs.SpellBallData[] GetWordsForDataSetJson(int dataSetNum)
        {
            // The set is looked up by its number written with the invariant culture, so the key
            // never depends on the machine's regional settings.
            var dataSet = _dynamicDataProvider.Get<System.Collections.Generic.Dictionary<string, object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));
            // A set without "Words", or a word lacking "Word" or "Letters", throws rather than
            // being skipped; non-string values fail the casts.
            var data = _dynamicDataProvider.ToArrayOfDictionaries(dataSet["Words"]).Select(x => new QuaviTix.DynamicDataPOCOs.SpellBallData{Word = (string)x["Word"], Letters = (string)x["Letters"]}).ToArray();
            return data;
        }
    }
}
