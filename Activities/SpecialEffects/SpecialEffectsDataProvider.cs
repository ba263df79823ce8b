/*
 * Turns one dataset of the activity's JSON into a SpecialEffectsDataCollection. The constructors
 * store the dynamic data provider, and the JSON overload loads the text into it before any dataset
 * is read. GetDatasetData walks QuestionInfos and their QuestionItems and copies the data set and
 * skill names onto the collection. It throws ArgumentException on any unknown description or
 * incomplete question.
 */
using QuaviTix.DynamicDataPOCOs;
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SpecialEffects
{
    public class SpecialEffectsDataProvider
    {
        // All the constructors
        public SpecialEffectsDataProvider(IDynamicDataProvider dynamicDataProvider, ILogger logger)
        {
            _dynamicDataProvider = dynamicDataProvider;
            _logger = logger;
        }
        public SpecialEffectsDataProvider(string json, IDynamicDataProvider dynamicDataProvider, ILogger logger)
            : this(dynamicDataProvider, logger)
        {
            // The call to this(...) runs first, so _dynamicDataProvider is already assigned when
            // LoadJson uses it.
            _dynamicDataProvider.LoadJson(json);
        }

        public SpecialEffectsDataCollection GetDatasetData(int dataset)
        {
            // Get the JSON object into a Dictionary
            var datasetData = _dynamicDataProvider.GetDatasetJson(dataset);

            // Create a new collection
            var dataSetNumber = Convert.ToInt32(datasetData["Dataset"]);
            // The number comes from Convert.ToInt32 on the "Dataset" value, and it is reused as
            // the DS number in the incomplete-question error message.
            var returnCollection = new SpecialEffectsDataCollection(dataSetNumber);

            // Go through each "QuestionInfo"
            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetData["QuestionInfos"]);

            // A dataset with no QuestionInfos returns a collection with only its number set, and
            // an info with no QuestionItems is skipped without adding a question.
            if (questionInfos != null)
            {
                foreach (var questionInfo in questionInfos)
                {
                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);

                    if (questionItems != null)
                    {
                        var newQuestion = new SpecialEffectsDataCollection.SpecialEffectsData();

                        // Read in each QuestionItems, if it has valid Text.  Store that Text in the proper place.
                        foreach (var questionItem in questionItems)
                        {
                            var text = questionItem["Text"].ToString().Trim();

                            // Items whose trimmed Text is empty are skipped before their
                            // Description is checked, so an unknown description with blank text
                            // does not throw.
                            if (!string.IsNullOrEmpty(text))
                            {
                                switch (questionItem["Description"].ToString())
                                {
                                    case "Data Set Name":
                                        // The first non-empty value wins across all question infos
                                        // of the dataset, and later ones are ignored; Skill Name
                                        // follows the same rule.
                                        if (string.IsNullOrEmpty(returnCollection.DataSetName)) returnCollection.DataSetName = text;
                                        break;
                                    case "Skill Name":
                                        if (string.IsNullOrEmpty(returnCollection.SkillName)) returnCollection.SkillName = text;
                                        break;
                                    default:
                                        throw new ArgumentException(string.Format("Unacceptable description found in SpecialEffects JSON: [{0}]", questionItem["Description"]));
                                }
                            }
                        }

                        // If the new question has all items accounted for, add it to the list
                        if (newQuestion.IsComplete())
                        {
                            returnCollection.Questions.Add(newQuestion);
                        }
                        else
                        {
                            throw new ArgumentException(string.Format("Unacceptable question found in SpecialEffects JSON (DS {0})", dataSetNumber));
                        }
                    }
                }
            }

            return returnCollection;
        }

        // And private members
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly ILogger _logger;
    }
}
