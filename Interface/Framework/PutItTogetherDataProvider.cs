using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Reads PutItTogether's datasets from the loaded activity data.
    /// </summary>
    public class PutItTogetherDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public PutItTogetherDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The dataset with the given number; throws when there is none.
        /// </summary>
        public PutItTogetherDatasetData GetDatasetData(int dataset)
        {
            var datasets = _dynamicDataProvider.Get<List<PutItTogetherDatasetData>>("Datasets");
            return datasets.First(d => d.DatasetNumber == dataset);
        }
    }
}
