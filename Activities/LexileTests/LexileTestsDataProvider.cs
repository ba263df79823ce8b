using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.LexileTests
{
    /// <summary>
    /// Data provider for Lexile Tests data set.
    /// </summary>
    public class LexileTestsDataProvider
    {
        /// <summary>
        /// Dynamic data provider.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// The logger to use to output errors, if any.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Constructor, sets data provider to use.
        /// </summary>
        /// <param name="dynamicDataProvider">Dynamic data provider to use to load dynamic data.</param>
        /// <param name="logger">Logger to use if any error.</param>
        public LexileTestsDataProvider(IDynamicDataProvider dynamicDataProvider, ILogger logger)
        {
            // Neither argument is checked for null; a null provider fails on first use, and the
            // JSON constructor uses it at once.
            _dynamicDataProvider = dynamicDataProvider;
            _logger = logger;
        }
        
        /// <summary>
        /// Constructor, sets JSON string to load.
        /// </summary>
        /// <param name="json">JSON string to load.</param>
        /// <param name="dynamicDataProvider">Dynamic data provider to use to load dynamic data.</param>
        /// <param name="logger">Logger to use if any error.</param>
        public LexileTestsDataProvider(string json, IDynamicDataProvider dynamicDataProvider, ILogger logger) : this(dynamicDataProvider, logger)
        {
            // The JSON is loaded at construction, so GetDatasetData can be called straight away; a
            // load failure surfaces here.
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Return data set data from the loaded JSON.
        /// </summary>
        /// <param name="dataset">Data set to retrieve.</param>
        /// <returns>Data set data.</returns>
        public LexileTestsDataCollection GetDatasetData(int dataset)
        {
            // Retrieve data set, throw exception if not found
            var datasetData = _dynamicDataProvider.GetDatasetJson(dataset);

            // Store data set id. Throw exception if it could not be found.
            var id = Convert.ToInt32(datasetData["Dataset"]);

            // Generate data set: set data set ID
            var data = new LexileTestsDataCollection(id);

            // Go through all question infos in data set
            foreach (var questionInfo in _dynamicDataProvider.ToArrayOfDictionaries(datasetData["QuestionInfos"]) ?? new Dictionary<string, object>[0])
            {
                // Get array of question items, no question items -> 
                // do not care about question info
                var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                // A question info with no item array is skipped rather than rejected, so it never
                // reaches the completeness check below.
                if (questionItems == null)
                    continue;
                
                // Create new question
                var question = new LexileTestsDataCollection.LexileTestsData();
                
                // Now go through question items and assign them based on their description
                foreach (var questionItem in questionItems)
                {
                    // Remove any trailing or leading spaces from the text
                    var text = questionItem["Text"].ToString().Trim();
                    
                    // If the text is empty, ignore it
                    if (string.IsNullOrEmpty(text))
                        continue;
                    
                    // Assign text based on description
                    switch (questionItem["Description"].ToString())
                    {
                        // Data Set Name - Name of the whole data set. Also only need to set once.
                        case "Data Set Name":
                            // Only the first non-empty "Data Set Name" across all questions is
                            // kept; later ones, even if different, are ignored.
                            if(string.IsNullOrEmpty(data.DataSetName))
                                data.DataSetName = text;
                            break;

                        // Skill Name - Name of the skill for the data set. Also only need to set once.
                        case "Skill Name":
                            // Like the data set name, the first non-empty skill name wins for the
                            // whole data set.
                            if (string.IsNullOrEmpty(data.SkillName))
                                data.SkillName = text;
                            break;

                        // Question Number - Number of the question
                        case "Question Number":
                            // int.Parse throws on non-numeric text, so a bad question number fails
                            // the whole data set rather than the one question.
                            question.QuestionNumber = int.Parse(text);
                            break;

                        // Passage Text - Given passage text for the question
                        case "Passage Text":
                            question.PassageText = text;
                            break;

                        // Stem - Actual question
                        case "Stem":
                            // Each "[[]]" marker in the stem becomes a visible blank of eight
                            // underscores, e.g. "The cat [[]] away." shows as "The cat ________
                            // away.".
                            question.Stem = text.Replace("[[]]", "________");
                            break;

                        // Key - The correct answer
                        case "Key":
                            // The key is the correct answer; callers that pass it first in the
                            // answer list rely on it being matched by position 0, see
                            // CorrectAnswerPreShuffle.
                            question.Key = text;
                            break;

                        // Distractor 1 - A wrong answer
                        case "Distractor 1":
                            question.Distractor1 = text;
                            break;

                        // Distractor 2 - A wrong answer
                        case "Distractor 2":
                            question.Distractor2 = text;
                            break;

                        // Distractor 3 - A wrong answer
                        case "Distractor 3":
                            question.Distractor3 = text;
                            break;
                        
                        // Audio Filename - File name of the audio to play
                        case "Audio Filename":
                            question.AudioFilename = text;
                            break;

                        // No other case should exist, but throw an exception if there is
                        default:
                            // An unknown description fails the whole data set instead of being
                            // skipped, so a new field in the JSON needs a case here first.
                            throw new ArgumentException(
                                string.Format("Unacceptable description found in LexileTests JSON: [{0}]",
                                    questionItem["Description"])
                            );
                    }
                }

                // Only add the question if the question is complete
                if (question.IsComplete())
                    data.Questions.Add(question);

                // Incomplete question
                else
                    throw new ArgumentException(
                        string.Format(
                            "Unacceptable question found in LexileTests JSON (DS {0})",
                            id
                        )
                    );
            }

            // Return data
            return data;
        }
    }
}
