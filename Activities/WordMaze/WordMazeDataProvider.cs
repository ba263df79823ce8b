/*
 * Turns one dataset from a dynamic JSON source into a WordMazeData object. The dataset dictionary
 * is fetched first, then each question's item list, and each item's text goes into a question
 * field chosen by its numeric item type. The JSON-taking constructor loads the data into the
 * provider before any lookup can run. A question whose item list converts to null is left out of
 * the result.
 */
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using System;
using System.Collections.Generic;

namespace Imagine.Activities.WordMaze
{
    public class WordMazeDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public WordMazeDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the JSON once, at construction, through the shared provider; the other constructor
        /// uses the provider as it is.
        /// </summary>
        public WordMazeDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Dictionary indexers throw when the Dataset, QuestionInfos, QuestionNumber,
        /// QuestionItems, QuestionItemType or Text key is missing, so any malformed entry aborts
        /// the whole call.
        /// </summary>
        public WordMazeData GetDatasetData(int dataset)
        {
            //Get the main WordMaze dataset
            Dictionary<string, object> wordmazeDataset = _dynamicDataProvider.GetDatasetJson(dataset);

            //Create WordMazeData
            WordMazeData wordMazeData = new WordMazeData
            {
                Dataset = Convert.ToInt32(wordmazeDataset["Dataset"])
            };

            //Get the QuestionInfos into an array of dictionaries
            Dictionary<string, object>[] questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(wordmazeDataset["QuestionInfos"]);

            //Populate the QuestionDatas in the new Wrapper POCO
            if (questionInfos != null)
            {
                foreach (Dictionary<string, object> question in questionInfos)
                {
                    //Create Question Data and fill the raw data
                    WordMazeData.QuestionData questionData = new WordMazeData.QuestionData
                    {
                        QuestionNumber = Convert.ToInt32(question["QuestionNumber"])
                    };
                    Dictionary<string, object>[] questionItems = _dynamicDataProvider.ToArrayOfDictionaries(question["QuestionItems"]);

                    if (questionItems != null)
                    {
                        //Foreach item in the questions list of items, match it and add it to the specific variable
                        foreach (Dictionary<string, object> questionItem in questionItems)
                        {
                            object rawQuestionItemType = questionItem["QuestionItemType"];
                            // Convert.ToInt32 maps a null type to 0, so such an item is taken as
                            // the target sentence.
                            int castRaw = Convert.ToInt32(rawQuestionItemType);
                            // Types other than 0, 2, 3 and 6 are ignored, and a repeated type 0, 2
                            // or 6 overwrites the earlier text.
                            switch (castRaw)
                            {
                                // A non-string Text becomes null through the as cast instead of
                                // throwing.
                                case 0: questionData.TargetSentenceText = questionItem["Text"] as string; break;
                                case 2: questionData.TargetWord = questionItem["Text"] as string; break;
                                case 3:
                                    // The first type-3 item fills DistractorOne and every later
                                    // one overwrites DistractorTwo: distractors "a", "b", "c" give
                                    // One "a", Two "c".
                                    if (questionData.DistractorOne == null)
                                        questionData.DistractorOne = questionItem["Text"] as string;
                                    else
                                        questionData.DistractorTwo = questionItem["Text"] as string;
                                    break;
                                case 6: questionData.SkillName = questionItem["Text"] as string; break;
                            }
                        }
                        wordMazeData.QuestionDatas.Add(questionData);

                    }
                }
            }
            //Done.
            return wordMazeData;
        }
    }
}
