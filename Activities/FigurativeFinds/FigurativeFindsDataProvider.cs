/*
 * Picks the passages of one dataset out of a dynamic data source and returns copies of them. The
 * provider must already hold a list under the "ThePassages" key, either loaded through the JSON
 * constructor or filled elsewhere, before GetDatasetData is called. Each call fetches the whole
 * list again and filters it in order.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.FigurativeFinds
{
    public class FigurativeFindsDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public FigurativeFindsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor so the field is set before LoadJson is called on it.
        /// </summary>
        public FigurativeFindsDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Gets the data
        /// </summary>
        public List<FigurativePassage> GetDatasetData(int dataSet)
        {
            var allDatasetData = new List<FigurativePassage>();
            var allData = _dynamicDataProvider.Get<List<FigurativePassage>>("ThePassages");

            for (var j = 0; j < allData.Count; j++)
            {
                // Matches on the decimal text of the number, so dataSet 3 selects a Dataset of "3"
                // but not "03".
                if (allData[j].Dataset == dataSet.ToString())
                {
                    // Fresh lists are filled item by item, so adding to or removing from a
                    // returned passage's lists leaves the provider's lists unchanged.
                    var meanings = new List<string>();
                    var choices = new List<string>();
                    var lines = new List<string>();
                    {

                        for (var i = 0; i < allData[j].Meanings.Count; i++)
                        {
                            meanings.Add(allData[j].Meanings[i]);

                        }

                        for (var i = 0; i < allData[j].Choices.Count; i++)
                        {
                            choices.Add(allData[j].Choices[i]);
                        }

                        for (var i = 0; i < allData[j].TheLines.Count; i++)
                        {
                            lines.Add(allData[j].TheLines[i]);
                        }

                    }

                    // The remaining fields are assigned directly from the source passage, without
                    // copying.
                    allDatasetData.Add(new FigurativePassage()
                    {
                        Meanings = meanings,
                        Choices = choices,
                        TheLines = lines,
                        ComparisonWord1 = allData[j].ComparisonWord1,
                        ComparisonWord2 = allData[j].ComparisonWord2,
                        NumOfLines = allData[j].NumOfLines,
                        Author = allData[j].Author,
                        FigurativeType = allData[j].FigurativeType,
                        Passage = allData[j].Passage,
                        PassageType = allData[j].PassageType,
                        Title = allData[j].Title,
                        Dataset = allData[j].Dataset,
                        Skill = allData[j].Skill,
                    });
                }
            }
            // Passages keep their source order; the list is empty when none match.
            return allDatasetData;
        }
    }
}
