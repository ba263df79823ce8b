using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// A public field rather than a property, and null until it is assigned.
    /// </summary>
    public class PutItTogetherActivityData
    {
        /// <summary>
        /// Known as a "Dataset" in each program's spreadsheet
        /// </summary>
        public List<PutItTogetherDatasetData> Datasets;
    }

    /// <summary>
    /// One Put It Together dataset.
    /// </summary>
    public class PutItTogetherDatasetData
    {
        /// <summary>
        /// The 1-helped trials are 1-4, 2-helped levels are 5-8, and the 3-helped trials are 9-12
        /// </summary>
        public int DatasetNumber;

        /// <summary>
        /// The definition and type loaded for this dataset.
        /// </summary>
        public string Definition { get; set; }
        public string Type { get; set; }
    }
}
