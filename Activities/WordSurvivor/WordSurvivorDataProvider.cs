#region

using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

#endregion

namespace Imagine.Activities.WordSurvivor
{
    /// <summary>
    ///     Provides access to WordSurvivor game data that has been stored as
    ///     JSON.
    /// </summary>
    public class WordSurvivorDataProvider
    {
        #region Fields

        /// <summary>
        ///     Contains all the game data.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        #endregion

        #region Constructors

        /// <summary>
        ///     Creates an empty WordSurvivorDataProvider.
        /// </summary>
        public WordSurvivorDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        ///     Loads all the game data into the data provider.
        /// </summary>
        /// <param name="json">
        ///     The JSON data to be loaded.
        /// </param>
        public WordSurvivorDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            // The JSON is loaded into the provider given here, so it must be loaded before
            // GetQuestions is called on this instance.
            _dynamicDataProvider.LoadJson(json);
        }
        #endregion

        #region Methods

        /// <summary>
        ///     The questions for the Word Survivor.
        /// </summary>
        public List<WordSurvivorWordData> GetQuestions(int dataset)
        {
            // The dataset number picks which lesson set to read; whatever the provider does for an
            // unknown number carries through to this method.
            var datasetDict = _dynamicDataProvider.GetDatasetJson(dataset);

            // Every question needs all eleven keys; a missing key throws KeyNotFoundException, and
            // a non-string value in a string field throws InvalidCastException. Convert.ToInt32
            // accepts a number or numeric text, so "3" and 3 both give 3. The cast to a dictionary
            // array assumes the provider returns that exact type, or it throws. An empty Questions
            // array gives an empty list, not null.
            return ((Dictionary<string, object>[]) _dynamicDataProvider.ToArrayOfDictionaries(datasetDict["Questions"])).ToList().Select(wordDictionary =>
                new WordSurvivorWordData
                {
                    Dataset = Convert.ToInt32(wordDictionary["Dataset"]),
                    BookNumber = Convert.ToInt32(wordDictionary["BookNumber"]),
                    SkillName = (string)wordDictionary["SkillName"],
                    WordType = (string)wordDictionary["WordType"],
                    TargetWord = (string) wordDictionary["TargetWord"],
                    ItemNumber = Convert.ToInt32(wordDictionary["ItemNumber"]),
                    EnglishFilename = (string) wordDictionary["EnglishFilename"],
                    Distractor1 = (string)wordDictionary["Distractor1"],
                    Distractor1AudioFilename = (string)wordDictionary["Distractor1AudioFilename"],
                    Distractor2 = (string)wordDictionary["Distractor2"],
                    Distractor2AudioFilename = (string)wordDictionary["Distractor2AudioFilename"]
                }).ToList();
        }
        #endregion
    }
}
