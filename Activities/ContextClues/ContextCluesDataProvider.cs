/*
 * Converts the JSON datasets held by the dynamic data provider into typed context-clue data.
 * GetDatasetData reads one dataset's header values and each of its question entries.
 * GetExampleData reuses it for dataset 0 and trims the question list by grade.
 */
using System;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ContextClues {
    public class ContextCluesDataProvider {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public ContextCluesDataProvider(IDynamicDataProvider dynamicDataProvider) {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public ContextCluesDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider) {
            // The JSON is loaded into the provider passed in, so later GetDatasetData calls read
            // from whatever that provider then holds.
            _dynamicDataProvider.LoadJson(json); 
        }

        public ContextCluesDatasetData GetDatasetData(int dataset) {
            var mainDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
            var result = new ContextCluesDatasetData {
                Dataset = Convert.ToInt32(mainDictionary["Dataset"]),
                Assessment = Convert.ToBoolean(mainDictionary["Assessment"]),
                FirstInGrade = Convert.ToBoolean(mainDictionary["FirstInGrade"]),
                Grade = Convert.ToInt32(mainDictionary["Grade"]),
            };
            var questionsEnumerable = _dynamicDataProvider.ToEnumberableOfDictionaries(mainDictionary["Questions"]);
            foreach (var questionDictionary in questionsEnumerable) {
                // Enum.Parse is case-sensitive here and throws if the Strategy text matches no
                // Strategy member.
                result.Questions.Add(new ContextCluesQuestionData {
                    Strategy = (Strategy)Enum.Parse(typeof(Strategy), questionDictionary["Strategy"].ToString()),
                    Passage = questionDictionary["Passage"].ToString(),
                    TargetWord = questionDictionary["TargetWord"].ToString(),
                    ContextClues = _dynamicDataProvider.ToStringList(questionDictionary["ContextClues"]),
                    Definition = questionDictionary["Definition"].ToString(),
                    Distractors = _dynamicDataProvider.ToStringList(questionDictionary["Distractors"]),
                });
            }
            return result;
        }

        #region streamlined example

        /// <summary>
        /// Gets dataset 0
        /// </summary>
        public ContextCluesDatasetData GetExampleData(int grade) {
            var exampleDataSet = GetDatasetData(0);
            var questions = exampleDataSet.Questions;
            switch (grade) {
                case 2:
                case 3:
                    // This keeps questions 0 and 1 and drops indices 2 to 5. RemoveRange throws if
                    // the list holds fewer than six questions.
                    questions.RemoveRange(2, 4);
                    break;
                case 4:
                    // After RemoveAt(1) the indices shift, so RemoveRange(3, 2) drops original
                    // indices 4 and 5. Of the first six questions, 0, 2 and 3 remain.
                    questions.RemoveAt(1);
                    questions.RemoveRange(3, 2);
                    break;
                case 5:
                    // This drops indices 1 to 3 and keeps question 0 plus anything from index 4
                    // on. Grades outside 2 to 5 keep every question.
                    questions.RemoveRange(1, 3);
                    break;
            }
            exampleDataSet.Questions = questions;
            return exampleDataSet;
        }
        #endregion
    }
}
