using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of PointsAndReasons.
    /// </summary>
    public class PointsAndReasonsDatasetData
    {
        public List<PointsAndReasonsSet> ReasoningSets { get; set; } = new List<PointsAndReasonsSet>();
    }
}
