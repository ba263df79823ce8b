/*
 * Builds a PassageData for a numbered dataset from its JSON record in an injected dynamic data
 * provider, trimming page and glossary strings and converting the remaining fields.
 */
using System;
using Imagine.Activities.Passage;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.TimeToRead
{
    public class TimeToReadDataProvider
    {
        protected readonly IDynamicDataProvider DynamicDataProvider;

        public TimeToReadDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            DynamicDataProvider = dynamicDataProvider;
        }

        public TimeToReadDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            // The chained constructor runs first, so DynamicDataProvider is assigned before the
            // JSON is loaded into it.
            DynamicDataProvider.LoadJson(json);
        }

        public string CurrentlyLoadedJsonFile { get; private set; }

        public PassageData GetPassageData(int dataset)
        {
            var json = DynamicDataProvider.GetDatasetJson(dataset);
            var passagePages = DynamicDataProvider.ToStringList(json["Pages"]);
            // ConvertAll returns a new list, so the result is reassigned.
            passagePages = passagePages.ConvertAll(x => x.Trim());

            var glossary = DynamicDataProvider.ToStringList(json["GlossaryWords"]);
            glossary = glossary.ConvertAll(x => x.Trim());


            // PassageType and PassageDifficulty go through Convert.ToInt16 and are then cast, so
            // their JSON values must convert to numbers matching those enums.
            var passageData = new PassageData(dataset, Convert.ToString(json["Title"]), passagePages, glossary)
            {
                DataSet = dataset,
                Grade = Convert.ToInt32(json["Grade"]),
                Type = (PassageType)Convert.ToInt16(json["PassageType"]),
                Difficulty = (PassageDifficulty)Convert.ToInt16(json["PassageDifficulty"]),
                OmitTitle = Convert.ToBoolean(json["OmitTitle"]),
                Title = Convert.ToString(json["Title"]),
            };

            return passageData;
        }
    }
}
