/*
 * Pairs a dataset number with its target items; TargetData starts as an empty list rather than
 * null.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of SilabasRepaso.
    /// </summary>
    public class SilabasRepasoDatasetData
    {
        public int DatasetNum { get; set; }
        public List<SilabasRepasoTargetData> TargetData { get; set; } = new List<SilabasRepasoTargetData>();
    }
}
