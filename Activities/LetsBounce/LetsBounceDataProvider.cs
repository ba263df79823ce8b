namespace Imagine.Activities.LetsBounce
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using QuaviTix.DynamicDataPOCOs;
    using Imagine.Interface.Framework;

    /// <summary>
    /// Converts the contents of a JSON file that has dynamic data for LetsBounce into POCOs
    /// </summary>
    public class LetsBounceDataProvider
    {
        /// <summary>
        /// Private property that holds the instance of the dynamic data provider that was passed in. This is the fastest way
        /// to get the JSON or dictionary because it simply provides a reference to the existing object
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// Private property that holds the logger
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Dynamic data provider-based constructor takes a valid dynamic data provider as opposed to, say, JSON
        /// </summary>
        /// <param name="dynamicDataProvider">Valid dynamic data provider</param>
        /// <param name="logger">Valid logger interface instance</param>
        public LetsBounceDataProvider(IDynamicDataProvider dynamicDataProvider, ILogger logger)
        {
            // The JSON constructor chains here first, so the provider is stored before it loads
            // JSON.
            this._dynamicDataProvider = dynamicDataProvider;
            this._logger = logger;
        }

        /// <summary>
        /// String-based constructor takes JSON and assigns it to the dynamic data provider.
        /// </summary>
        /// <param name="json">Valid JSON</param>
        /// <param name="dynamicDataProvider">Valid dynamic data provider</param>
        /// <param name="logger">Valid logger interface instance</param>
        public LetsBounceDataProvider(string json, IDynamicDataProvider dynamicDataProvider, ILogger logger) : this(dynamicDataProvider, logger)
        {
            // Assign the JSON to the provider.
            this._dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Obtain a POCO that has all of the data for the specified dataset number.
        /// </summary>
        /// <param name="dataset">Valid Dataset Number</param>
        /// <returns>A dataset POCO that has all data for that dataset.</returns>
        public LetsBounceDataCollection GetDatasetData(int dataset)
        {
            // Get the dictionary to the question infos.
            Dictionary<string, object> datasetRecord = this._dynamicDataProvider.GetDatasetJson(dataset);

            // Parse the dataset number.
            int parsedDataset = Convert.ToInt32(datasetRecord["Dataset"]);
            
            // Load the dynamic letsBounceData into the word collection for all rows
            LetsBounceDataCollection letsBounceData = new LetsBounceDataCollection(parsedDataset);
            // The collection is tagged with the number read from the record, not the number passed
            // in.
            Dictionary<string, object>[] letsBounceQuestionInfos = this._dynamicDataProvider.ToArrayOfDictionaries(datasetRecord["QuestionInfos"]);
            
            // Don't do nuffin' if there are no question infos.
            if (letsBounceQuestionInfos != null)
            {
                foreach (Dictionary<string, object> letsBounceQuestionInfo in letsBounceQuestionInfos)
                {
                    // Extract the list of QuestionItems
                    Dictionary<string, object>[] letsBounceQuestionItems = this._dynamicDataProvider.ToArrayOfDictionaries(letsBounceQuestionInfo["QuestionItems"]);
                    
                    // Don't do nuffin' if no question items
                    if (letsBounceQuestionItems != null)
                    {
                        // Rows are read in stored order, so a word's sounds must follow it
                        // directly.
                        foreach (Dictionary<string, object> letsBounceData_i in letsBounceQuestionItems)
                        {
                            // Get the trimmed text for this row. If it's an empty string, ignore the row entirely.
                            string trimmedText = letsBounceData_i["Text"].ToString().Trim();
                            // Rows whose text trims to empty are skipped before the description is
                            // checked, so a blank row with an unknown description raises no error.
                            if (!string.IsNullOrEmpty(trimmedText))
                            {
                                // Make sure it's one of the right options and set it appropriately.
                                switch (letsBounceData_i["Description"].ToString())
                                {
                                    // A later name row replaces an earlier one, so the last
                                    // non-empty name wins.
                                    case "Data Set Name":
                                        letsBounceData.DataSetName = trimmedText;
                                        break;
                                    // Words keep the order of their rows across all question
                                    // infos, which lets the following sound rows find their owner.
                                    case "Word":
                                        letsBounceData.Words.Add(new LetsBounceDataCollection.LetsBounceWord(trimmedText));
                                        break;
                                    // A "Sound" row attaches to the most recent "Word" row, so row
                                    // order matters; a sound before any word makes Words.Last()
                                    // throw InvalidOperationException instead of the
                                    // ArgumentException below.
                                    case "Sound":
                                        // Add a new sound to the last word and set it
                                        letsBounceData.Words.Last().Sounds.Add(new LetsBounceDataCollection.LetsBounceWord.LetsBounceSound());
                                        // The sound was appended by the line above, so Last() here
                                        // is always that new sound.
                                        letsBounceData.Words.Last().Sounds.Last().Sound = trimmedText;
                                        break;
                                    // A "Skill Name" row belongs to the sound just before it; if
                                    // the last word has no sound yet, Sounds.Last() throws. A
                                    // second skill row for the same sound overwrites the first.
                                    case "Skill Name":
                                        // Set the skill name on the last sound of the last word
                                        letsBounceData.Words.Last().Sounds.Last().SkillName = trimmedText;
                                        break;
                                    // Any description outside the four listed values stops the
                                    // whole load, so one unexpected row type rejects the entire
                                    // data set.
                                    default:
                                        throw new ArgumentException(string.Format("Unacceptable description found in LetsBounce JSON: [{0}]", letsBounceData_i["Description"]));
                                }
                            }
                        }    
                    }
                }   
            }

            // Rows are read without checks for missing parts, so the finished collection is
            // validated once here and nothing incomplete is returned.
            if (!letsBounceData.IsComplete())
            {
                throw new ArgumentException(string.Format("Unacceptable data set found in LetsBounce JSON (DS {0})", parsedDataset));
            }

            // Return the dataset
            return letsBounceData;
        }
    }
}
