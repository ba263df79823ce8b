/*
 * Turns one dataset from JSON held by a dynamic data provider into a typed TimeSeekers2DatasetData
 * record. The two-argument constructor loads the JSON into the provider. The single-argument
 * constructor relies on whatever the provider already holds. GetDatasetData fetches one dataset's
 * dictionary, converts the nested lists (background words, animated text, review items, table
 * rows) into typed lists, and copies the scalar fields with string casts or Convert.ToInt32. The
 * provider is the only state the class keeps, and each call builds a fresh record.
 */
using System;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.TimeSeekers2
{
    /// <summary>
    /// Builds a typed dataset record from the dictionaries the dynamic data provider returns for
    /// one dataset number.
    /// </summary>
    public class TimeSeekers2DataProvider
    {
        /// <summary>
        /// Shared by both constructors and GetDatasetData; it holds the loaded data and also
        /// converts nested values into arrays.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// Loads nothing itself, so GetDatasetData reads whatever JSON the provider was given
        /// before.
        /// </summary>
        public TimeSeekers2DataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the single-argument constructor and then loads the JSON, so every later
        /// GetDatasetData call reads from this text.
        /// </summary>
        public TimeSeekers2DataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// The dataset number goes to the provider for lookup and is copied unchanged into the
        /// result's Dataset field.
        /// </summary>
        public TimeSeekers2DatasetData GetDatasetData(int dataset)
        {
            // Every key except LeoAnimSignText is read through the indexer with no ContainsKey
            // check, so each dataset entry is expected to carry all of them, even when the value
            // is null.
            var datasetDictionary = _dynamicDataProvider.GetDatasetJson(dataset);

            // A null entry leaves the list null rather than empty, so callers have to check for
            // null before counting or iterating.
            var backgroundKnowledgeWords = datasetDictionary["BackgroundKnowledgeWords"] == null
                ? null 
                : _dynamicDataProvider.ToArrayOfDictionaries(datasetDictionary["BackgroundKnowledgeWords"]).Select(
                                    backgroundKnowledgeWord => new TimeSeekers2BackgroundKnowledgeWord
                                    {
                                        Word = backgroundKnowledgeWord["Word"] as string,
                                        TextToHighlight = backgroundKnowledgeWord["TextToHighlight"] as string
                                    }).ToList();

            // Unlike the other lists, this one is a plain string array, so it goes through
            // ToStringArray instead of ToArrayOfDictionaries.
            var textToAnimate = datasetDictionary["TextToAnimate"] == null
                ? null 
                : _dynamicDataProvider.ToStringArray(datasetDictionary["TextToAnimate"]).ToList();

            // Follows the same null rule as the background words; each review dictionary maps to
            // one TimeSeekers2ReviewItem, in order.
            var reviewItems = datasetDictionary["ReviewItems"] == null
                ? null 
                : _dynamicDataProvider.ToArrayOfDictionaries(datasetDictionary["ReviewItems"]).Select(
                                    reviewItem => new TimeSeekers2ReviewItem
                                    {
                                        ReviewText = reviewItem["ReviewText"] as string,
                                        TextToHighlight = reviewItem["TextToHighlight"] as string,
                                    }).ToList();

            // RowNumber and the TextInstance values go through Convert.ToInt32, so a missing value
            // becomes 0 while a non-numeric string throws.
            var table = datasetDictionary["Table"] == null
                ? null
                : _dynamicDataProvider.ToArrayOfDictionaries(datasetDictionary["Table"]).Select(
                    row => new TimeSeekers2TableRow
                    {
                        RowNumber = Convert.ToInt32(row["RowNumber"]),
                        Column1Text = row["Column1Text"] as string,
                        Column1TextToHighlight = row["Column1TextToHighlight"] as string,
                        Column1Audio = row["Column1Audio"] as string,
                        Column1Icon = row["Column1Icon"] as string,
                        Column1TextInstance = Convert.ToInt32(row["Column1TextInstance"]),
                        Column2Text = row["Column2Text"] as string,
                        Column2TextToHighlight = row["Column2TextToHighlight"] as string,
                        Column2Audio = row["Column2Audio"] as string,
                        Column2Icon = row["Column2Icon"] as string,
                        Column2TextInstance = Convert.ToInt32(row["Column2TextInstance"])
                    }).ToList();

            // The string fields use "as string", so a value of any other type becomes null rather
            // than throwing. LeoAnimSignText falls back to EnglishTerm only when the key is
            // absent; a present key with a null value stays null. For example, with no
            // LeoAnimSignText key and EnglishTerm set to "Era", it becomes "Era". The counts go
            // through Convert.ToInt32, like the table values.
            return new TimeSeekers2DatasetData
            {
                Dataset = dataset,
                DatasetName = datasetDictionary["DatasetName"] as string,
                GradeLevel = datasetDictionary["GradeLevel"] as string,
                DatasetAbbreviation = datasetDictionary["DatasetAbbreviation"] as string,
                BackgroundKnowledgeNeeded = datasetDictionary["BackgroundKnowledgeNeeded"] as string,

                BackgroundKnowledgeWords = backgroundKnowledgeWords,

                TableType = datasetDictionary["TableType"] as string,
                Question = datasetDictionary["Question"] as string,
                QuestionTextToHighlight = datasetDictionary["QuestionTextToHighlight"] as string,
                CorrectAnswer = datasetDictionary["CorrectAnswer"] as string,
                Distractor1 = datasetDictionary["Distractor1"] as string,
                Distractor2 = datasetDictionary["Distractor2"] as string,
                EnglishTerm = datasetDictionary["EnglishTerm"] as string,
                LeoAnimSignText = datasetDictionary.ContainsKey("LeoAnimSignText") ? datasetDictionary["LeoAnimSignText"] as string : datasetDictionary["EnglishTerm"] as string,
                NumberOfWordsToAnimate = Convert.ToInt32(datasetDictionary["NumberOfWordsToAnimate"]),

                TextToAnimate = textToAnimate,

                NumberOfReviewItemsToDisplay = Convert.ToInt32(datasetDictionary["NumberOfReviewItemsToDisplay"]),

                ReviewItems = reviewItems,

                Table = table
            };

        }
    }
}
