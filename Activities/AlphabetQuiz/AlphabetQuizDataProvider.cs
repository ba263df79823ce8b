/*
 * Turns one dataset of an alphabet quiz, read as loosely typed JSON values from an injected
 * dynamic data provider, into typed quiz data. The JSON-taking constructor loads its document into
 * that provider before any lookup. Each target entry becomes a letter plus its list of distractor
 * strings.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.AlphabetQuiz
{
    public class AlphabetQuizDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        public AlphabetQuizDataProvider(IDynamicDataProvider dynamicDataProvider) { _dynamicDataProvider = dynamicDataProvider; }
        public AlphabetQuizDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider) { _dynamicDataProvider.LoadJson(json); }

        public AlphabetQuizData GetDatasetData(int dataset)
        {
            var data = _dynamicDataProvider.GetDatasetJson(dataset);
            return new AlphabetQuizData
            {
                Dataset = Convert.ToInt32(data["Dataset"]),
                Targets = GetTargets(data["Targets"])
            };
        }

        private List<AQ_TargetData> GetTargets(object targets)
        {
            var list = new List<AQ_TargetData>();
            // The foreach casts each element to Dictionary<string, object>, so any element of
            // another type throws InvalidCastException.
            foreach (Dictionary<string, object> item in _dynamicDataProvider.ToArrayOfDictionaries(targets))
            {
                list.Add(new AQ_TargetData
                {
                    TargetLetter = Convert.ToString(item["TargetLetter"]),
                    Distractors = _dynamicDataProvider.ToStringList(item["Distractors"])
                });
            }
            // Targets keep the order of the source array.
            return list;
        }
    }
}
