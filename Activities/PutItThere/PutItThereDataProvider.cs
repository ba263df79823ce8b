/*
 * Reads per-dataset layout data from a dynamic data provider, optionally loading JSON into it at
 * construction. Each dataset is looked up by its number as a string key.
 */
using Imagine.Interface.Framework;

namespace Imagine.Activities.PutItThere
{
    public class PutItThereDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public PutItThereDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public PutItThereDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public PutItThereDatasetData GetDatasetData(int dsNum)
        {
            // Dataset 3 is fetched with the key "3".
            return _dynamicDataProvider.Get<PutItThereDatasetData>(dsNum.ToString());
        }
    }
}
