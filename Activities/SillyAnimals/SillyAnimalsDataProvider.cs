/*
 * Builds a typed SillyAnimals dataset from a dynamic data provider. The json constructor loads
 * data into the provider before anything is read, then GetDatasetData fetches one dataset's
 * dictionary and maps each question entry to a target word and its part of speech.
 */
using System;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SillyAnimals
{
    public class SillyAnimalsDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SillyAnimalsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }
        public SillyAnimalsDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public SillyAnimalsDatasetData GetDatasetData(int dataset)
        {
            var activityData = _dynamicDataProvider.GetDatasetJson(dataset);
            // Dataset and TargetWordType go through Convert.ToInt32, so any stored value that
            // converts to an integer is accepted; TargetWordType is then cast to PartOfSpeech.
            return new SillyAnimalsDatasetData
            {
                Dataset = Convert.ToInt32(activityData["Dataset"]),
                Questions =
                    _dynamicDataProvider.ToArrayOfDictionaries(activityData["Questions"])
                    .Select(question => new SillyAnimalsQuestion()
                    {
                        TargetWord = (string)question["TargetWord"],
                        TargetWordType = (PartOfSpeech)Convert.ToInt32(question["TargetWordType"])
                    }).ToList()
            };
        }
    }
}
