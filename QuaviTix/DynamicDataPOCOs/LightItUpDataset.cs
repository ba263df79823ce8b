/*
 * Holds point entries, each with dataset, reason and skill labels and a list of point strings;
 * ThePointDatas starts null until assigned.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class LightItUpDatasetData
    {
		public List<LightItUpPointData> ThePointDatas { get; set; }
    }

    public class LightItUpPointData
    {
        public string Dataset { get; set; }         // Dataset
        public string Reason { get; set; }          // Reason
        public string Skill { get; set; }
        public List<string> PointList { get; set; }
    }
}
