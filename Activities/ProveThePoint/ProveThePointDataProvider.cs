using System;
using System.Collections.Generic;
using System.Linq;

using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using System.Text.RegularExpressions;

namespace Imagine.Activities.ProveThePoint
{
    /// <summary>
    /// Data provider class to handle the loading and manipulation of test data for the Prove the Point activity.
    /// </summary>
    public class ProveThePointDataProvider
    {
        // The current dynamic data provider object being used to process the data
        private readonly IDynamicDataProvider _dynamicDataProvider;


        /// <summary>
        /// Initializes the data provider for generating dynamic, downloaded datasets from the server
        /// </summary>
        /// <param name="dynamicDataProvider">The dynamic data provider concrete implementation</param>
        public ProveThePointDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Initializes the data provider for generating dynamic, downloaded datasets from the server
        /// </summary>
        /// <param name="json">The JSON string containing the data</param>
        /// <param name="dynamicDataProvider">The dynamic data provider concrete implementation</param>
        public ProveThePointDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        ///  Gets the data for the specified dataset
        /// </summary>
        /// <param name="dataset">An integer (1-N) of the dataset to retrieve</param>
        /// <returns>The data collection for the specified dataset</returns>
        public ProveThePointDataCollection GetDatasetData(Int32 dataset)
        {
            Dictionary<string, object> jsonData = _dynamicDataProvider.GetDatasetJson(dataset);
            // Takes the dataset number from the JSON itself rather than from the argument.
            Int32 tempDataset = Convert.ToInt32(jsonData["Dataset"]);

            ProveThePointDataCollection activityData = new ProveThePointDataCollection() { Dataset = tempDataset };
            Dictionary<string, object>[] questionItemsArray = _dynamicDataProvider.ToArrayOfDictionaries(jsonData["QuestionInfos"]);
            if (questionItemsArray != null)
            {
                foreach (Dictionary<string, object> questionItemsData in questionItemsArray)
                {
                    // A fresh data object is built for each question, so fields left unset by a
                    // missing descriptor keep their defaults. Descriptors that match no case are
                    // ignored.
                    ProveThePointDataCollection.ProveThePointData temp = new ProveThePointDataCollection.ProveThePointData();
                    Dictionary<string, object>[] dataItemArray = _dynamicDataProvider.ToArrayOfDictionaries(questionItemsData["QuestionItems"]);
                    if (dataItemArray != null)
                    {
                        foreach (Dictionary<string, object> questionItem in dataItemArray)
                        {
                            // First Skill Name
                            // Passage
                            // Correct Index
                            // Second Skill Name
                            // Correct Reason
                            // Distractor 1
                            // Distractor 2
                            // Distractor 3
                            string text = questionItem["Text"].ToString();
                            string questionItemDescriptor = questionItem["Description"].ToString();

                            string[] choicesArray;

                            switch (questionItemDescriptor)
                            {
                                case "First Skill Name":
                                    temp.FirstSkillName = text;
                                    break;

                                case "Passage":
                                    // Collapses runs of spaces first, so the pipe cleanup below
                                    // only has to strip at most one space on each side.
                                    text = Regex.Replace(text, @"  +", " ");
                                    //Gets rid of extra spaces on either side of the pipe.
                                    text = Regex.Replace(text, @" ?\| ?", "|");
                                    // Empty entries are dropped, so a "||" paragraph break never
                                    // yields a blank choice; each choice is the text between
                                    // pipes.
                                    choicesArray = text.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                                    temp.Choices = new List<string>(choicesArray);
                                    // Runs through the same cleaned text as the split, so the
                                    // display text and the choices stay in step. For example
                                    // "A.|B.||C." becomes choices "A.", "B.", "C." and text "A.
                                    // B.\n\nC.".
                                    temp.Text = text.Replace("||", "\n\n").Replace("|", " ");
                                    break;

                                // Depends on "Passage" coming before this item in the array, since
                                // Choices is filled only there. A value of 0 or one past the
                                // choice count throws, and text that is not an integer makes
                                // int.Parse throw.
                                case "Correct Index":
                                    //We subtract one here because the 'Correct Index' is 1-indexed rather than zero-indexed like the choices list.
                                    temp.CorrectChoice = temp.Choices[int.Parse(text) - 1];
                                    break;

                                case "Second Skill Name":
                                    temp.SecondSkillName = text;
                                    break;

                                // The correct reason is added to Reasons in the same way as the
                                // distractors, so the item order fixes where it sits in the list
                                // and the caller has to match it by value through CorrectReason.
                                case "Correct Reason":
                                    temp.Reasons.Add(text);
                                    temp.CorrectReason = text;
                                    break;

                                case "Distractor 1":
                                    temp.Reasons.Add(text);
                                    break;

                                case "Distractor 2":
                                    temp.Reasons.Add(text);
                                    break;

                                case "Distractor 3":
                                    temp.Reasons.Add(text);
                                    break;
                            }
                        }
                    
                        // A question is added only when its QuestionItems array is present; a
                        // question without it is skipped instead of being added empty.
                        activityData.Data.Add(temp);
                    }
                }
            }

            return activityData;
        }
    }
}
