/*
 * Converts one dataset's JSON form, fetched through a dynamic data provider, into a typed dataset
 * object that holds its settings and a list of questions. Both constructors store the provider.
 * The JSON-taking constructor also loads the JSON into the provider, so GetDatasetData can be
 * called straight away; with the other constructor the provider must already hold the data.
 * GetDatasetData reads the top-level fields and then hands the "Questions" entry to
 * AddQuestionsToList, which fills the list.
 */
using System;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.StopTheTimeBugs
{
    public class StopTheTimeBugsDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public StopTheTimeBugsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public StopTheTimeBugsDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            // The chained constructor runs first, so the provider field is already set when the
            // JSON is loaded into it.
            _dynamicDataProvider.LoadJson(json);
        }

        public StopTheTimeBugsDatasetData GetDatasetData(int dataset)
        {
            var form = _dynamicDataProvider.GetDatasetJson(dataset);
            // The question list is created empty here so AddQuestionsToList can append into it.
            var data = new StopTheTimeBugsDatasetData { Dataset = dataset, Questions = new System.Collections.Generic.List<StopTheTimeBugsQuestionData>() };
            
            // Convert.ToInt32 and Convert.ToBoolean turn a null value into 0 or false, but a
            // (string) cast of a value that is not a string throws InvalidCastException.
            data.NumberOfQuestions = Convert.ToInt32(form["NumberOfQuestions"]);
            data.QuestionMode = Convert.ToInt32(form["QuestionMode"]);
            data.ReviewHeaderLeft = (string)form["ReviewHeaderLeft"];
            data.ReviewHeaderRight = (string)form["ReviewHeaderRight"];
            data.HasQuestionIcons = Convert.ToBoolean(form["HasQuestionIcons"]);
            data.TargetSkill = (string)form["TargetSkill"];
            // The converter's result is cast to a dictionary array, and the cast throws if it is
            // any other array type.
            AddQuestionsToList(data.Questions, (System.Collections.Generic.Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(form["Questions"]));

            return data;
        }

        private void AddQuestionsToList(System.Collections.Generic.List<StopTheTimeBugsQuestionData> questionList, 
            System.Collections.Generic.Dictionary<string, object>[] jsonObjects)
        {
            // Each dictionary becomes one question, appended in array order. QuestionNum is copied
            // as data and does not decide the order. An empty array leaves the list empty.
            for (var i = 0; i < jsonObjects.Length; i ++)
            {
                var jsonObj = jsonObjects[i];
                questionList.Add(new StopTheTimeBugsQuestionData
                {
                    QuestionNum = Convert.ToInt32(jsonObj["QuestionNum"]),
                    Question = (string)jsonObj["Question"],
                    PartOfQuestion = (string)jsonObj["PartOfQuestion"],
                    CorrectAnswer = (string)jsonObj["CorrectAnswer"],
                    Distractor = (string)jsonObj["Distractor"],
                    CorrectFeedbackText = (string)jsonObj["CorrectFeedbackText"],
                    PartOfCorrect = (string)jsonObj["PartOfCorrect"],
                });
            }
        }
    }
}
