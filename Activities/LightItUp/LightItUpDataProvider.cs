/*
 * Filters the LightItUp point records held by an IDynamicDataProvider down to one dataset. Both
 * constructors store the provider, and the JSON constructor also loads its JSON into the provider
 * first, so GetDatasetData then reads from that JSON. On every call GetDatasetData fetches the
 * whole list stored under "ThePointDatas" and returns new records for the matching entries, each
 * with its point list rebuilt entry by entry.
 */
using Imagine.Interface;
using Imagine.Interface.Sprites;
using Imagine.Interface.Event;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.LightItUp
{
    public class LightItUpDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public LightItUpDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public LightItUpDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public List<LightItUpPointData> GetDatasetData(int dataSet)
        {
            List<LightItUpPointData> points = new List<LightItUpPointData>();

            List<LightItUpPointData> allpointsList = _dynamicDataProvider.Get<List<LightItUpPointData>>("ThePointDatas");

            for (int i = 0; i < allpointsList.Count; i++)
            {
                var pointsList = new List<string>();
                // Dataset is a string, so the number is compared in its ToString form: dataSet 3
                // matches "3" but not "03" or " 3".
                if (allpointsList[i].Dataset == dataSet.ToString())
                {
                    for (int x = 0; x < allpointsList[i].PointList.Count; x++)
                    {
                        pointsList.Add(allpointsList[i].PointList[x]);
                    }

                    var pointData = new LightItUpPointData
                    {
                        PointList = pointsList,
                        Dataset = allpointsList[i].Dataset,
                        Reason = allpointsList[i].Reason,
                        Skill = allpointsList[i].Skill
                    };

                    points.Add(pointData);
                }
            }

            return points;
        }
    }
}
