using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SoundCheck
{
    /// <summary>
    /// Reads the Sound Check word data (shared with Sound Play) from the activity's dynamic data.
    /// </summary>
    public class SoundCheckDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SoundCheckDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Returns one entry per item in the data set's "Words" list, in that order, so word N is
        /// at index N - 1.
        /// </summary>
        public SoundCheckData[] GetWordsForDataSet(int dataSetNum)
        {
            var dynamicData = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));

            return _dynamicDataProvider.ToArrayOfDictionaries(dynamicData["Words"])
                .Select(x => new SoundCheckData { NumberOfSounds = Convert.ToInt32(x["NumberOfSounds"], CultureInfo.InvariantCulture) })
                .ToArray();
        }
    }
}
