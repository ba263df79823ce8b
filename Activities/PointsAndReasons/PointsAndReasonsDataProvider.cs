/*
 * Reads the reasoning sets from the dynamic data provider and returns copies of those that belong
 * to one dataset. JSON can optionally be loaded into the provider at construction.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.PointsAndReasons
{
    public class PointsAndReasonsDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public PointsAndReasonsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }


        /// <summary>
        /// Loads the JSON into the shared provider before any GetDatasetData call can read it.
        /// </summary>
        public PointsAndReasonsDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            :this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Matching is done by string, so dataSet 3 selects sets whose Dataset is "3" but not "03".
        /// Each match is copied with a new answer list, so adding to a returned AnswerList does not
        /// change the source set's list. If nothing matches, an empty list is returned.
        /// </summary>
        public List<PointsAndReasonsSet> GetDatasetData(int dataSet)
        {
            var thisDatasetData = new PointsAndReasonsDatasetData();

            thisDatasetData.ReasoningSets = new List<PointsAndReasonsSet>();

            var data = _dynamicDataProvider.Get<List<PointsAndReasonsSet>>("ReasoningSets");

            for (var i = 0; i < data.Count; i++)
            {
                if (data[i].Dataset == dataSet.ToString())
                {
                    var answerList = new List<string>();

                    for (var j = 0; j < data[i].AnswerList.Count; j++)
                    {
                        answerList.Add(data[i].AnswerList[j]);
                    }

                    thisDatasetData.ReasoningSets.Add(new PointsAndReasonsSet
                    {
                        AnswerList = answerList,
                        PlayIntro = data[i].PlayIntro,
                        Dataset = data[i].Dataset,
                        Paragraph = data[i].Paragraph,
                        Point = data[i].Point,
                        Skill = data[i].Skill
                    });
                }
            }

            return thisDatasetData.ReasoningSets;
        }
    }
}
