/*
 * Builds a ProblemSolutionData from one dataset's JSON, read through the dynamic data provider,
 * with one Passage per entry in "QuestionInfos". Each passage is filled by matching every question
 * item's "Description" to a field. AddDistractors then splits the passage text into sentences and
 * keeps, as distractors, those that are neither the problem nor a solution. The provider is shared
 * state: the JSON constructor loads data into it so that later GetDatasetData calls can read it.
 */
using QuaviTix.DynamicDataPOCOs.English;

using Imagine.Interface.Framework;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Imagine.Activities.SolveIt.Utilities
{
    public class SolveItDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SolveItDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the JSON into the provider at construction, so GetDatasetData can read datasets
        /// from it without a separate load call.
        /// </summary>
        public SolveItDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public ProblemSolutionData GetDatasetData(int dataset)
        {
            Dictionary<string, object> jsonData = this._dynamicDataProvider.GetDatasetJson(dataset);

            ProblemSolutionData result = new ProblemSolutionData
            {
                Dataset = Convert.ToInt32(jsonData["Dataset"])
            };

            Dictionary<string, object>[] questionInfosStep = this._dynamicDataProvider.ToArrayOfDictionaries(jsonData["QuestionInfos"]);
            // A null "QuestionInfos" array gives a result that holds only the dataset number and
            // no passages.
            if (questionInfosStep == null) { return result; }

            foreach (Dictionary<string, object> questionsInfo in questionInfosStep)
            {
                Dictionary<string, object>[] questionItems = this._dynamicDataProvider.ToArrayOfDictionaries(questionsInfo["QuestionItems"]);
                ProblemSolutionData.Passage passage = new ProblemSolutionData.Passage();

                foreach (Dictionary<string, object> questionItem in questionItems)
                {
                    // Descriptions not listed here are ignored. Item order matters: each
                    // "Simplified Solution N" reads Solutions[N-1] by position, so N solutions
                    // must already have been added, or indexing throws.
                    switch (questionItem["Description"] as string)
                    {
                        case "Passage Title":
                            passage.Title = questionItem["Text"] as string;
                            break;
                        case "Passage Text":
                            passage.FullText = questionItem["Text"] as string;
                            break;
                        case "Image Caption":
                            passage.ImageCaption = questionItem["Text"] as string;
                            break;
                        case "Problem":
                            passage.Problem = questionItem["Text"] as string;
                            break;
                        case "Simplified Problem":
                            passage.SimplifiedProblem = questionItem["Text"] as string;
                            break;
                        case "Solution 1":
                            passage.Solutions.Add(questionItem["Text"] as string);
                            break;
                        case "Simplified Solution 1":
                            // Simplified solutions are keyed by the text of the first solution
                            // added, not by the item's own number.
                            passage.SimplifiedSolutions.Add(passage.Solutions[0], questionItem["Text"] as string);
                            break;
                        case "Solution 2":
                            passage.Solutions.Add(questionItem["Text"] as string);
                            break;
                        case "Simplified Solution 2":
                            passage.SimplifiedSolutions.Add(passage.Solutions[1], questionItem["Text"] as string);
                            break;
                        case "Solution 3":
                            passage.Solutions.Add(questionItem["Text"] as string);
                            break;
                        case "Simplified Solution 3":
                            passage.SimplifiedSolutions.Add(passage.Solutions[2], questionItem["Text"] as string);
                            break;
                        case "Skill Name":
                            passage.Skillname = questionItem["Text"] as string;
                            break;
                        case "Should Play Intro":
                            string shouldShowIntro = questionItem["Text"] as string;
                            // bool.Parse accepts only "true" or "false" and throws on any other
                            // text.
                            bool shouldShowIntroBool = bool.Parse(shouldShowIntro.ToLower());

                            passage.ShouldShowIntro = shouldShowIntroBool;
                            break;
                    }
                }

                // Runs after all items are read, because it needs FullText, Problem and every
                // solution already set.
                AddDistractors(ref passage);

                result.Passages.Add(passage);
            }

            return result;
        }

        private void AddDistractors(ref ProblemSolutionData.Passage passage)
        {
            // Regex to split sentences with the following constraints:
            // - Sentence ends with [".", "!", "?", ":"]
            // - The word after the split must start with a capital letter
            string[] sentences = Regex.Split(passage.FullText, @"(?<=[.!?:])\s+(?=[A-Z])");
            // For example, "It rained. Then it stopped" splits into two sentences, but "Cost is
            // 3.5 units" stays whole, because there is no whitespace after the dot.
            passage.Sentences = new List<string>(sentences);

            HashSet<string> nonDistractors = new HashSet<string> { passage.Problem };
            foreach (var solution in passage.Solutions)
            {
                nonDistractors.Add(solution);
            }

            // HashSet.Add returns false for text already in the set, so the filter drops sentences
            // equal to the problem or a solution, and also drops repeats of any sentence already
            // kept. For example, sentences [A, P, A, B] with problem P give distractors [A, B].
            List<string> distractors = sentences.Where(text => nonDistractors.Add(text)).ToList();
            passage.Distractors.AddRange(distractors);
        }
    }
}
