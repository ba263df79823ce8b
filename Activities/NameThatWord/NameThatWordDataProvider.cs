/*
 * Reads a numbered data set from the dynamic data provider and turns each entry of its "Words"
 * list into a NameThatWordData with a target and three distractors. The JSON constructor loads
 * data into that same provider, so later lookups read it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.NameThatWord
{
    public class NameThatWordDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public NameThatWordDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Runs the other constructor first, so the provider field is set before the JSON is
        /// loaded.
        /// </summary>
        public NameThatWordDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public NameThatWordData[] GetWordsForDataSetJson(int dataSetNum)
        {
            // Keys are invariant-culture strings, so set 3 becomes "3"; a missing set, "Words"
            // entry or word field throws.
            var ds = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));
            return ((Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(ds["Words"]))
                .Select(x => new NameThatWordData { Target = (string)x["Target"], Distractor1 = (string)x["Distractor1"], Distractor2 = (string)x["Distractor2"], Distractor3 = (string)x["Distractor3"] })
                .ToArray();
        }
        
        public bool IsPrepositionDataSet(int dataset)
        {
            // hardcode
            return new [] { 3, 6, 9, 11, 14, 17, 20, 22, 25, 28, 31, 33 }.Contains(dataset);
        }
    }
}
