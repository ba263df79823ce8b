/*
 * Reads one dataset of comprehension content from a dynamic data provider and maps it into
 * NewsbreakComprehensionPOCOs. For each question it builds the answer list and picks the correct
 * answers by question type. The JSON constructor loads the content at creation; the other
 * constructor expects the provider to hold it already.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.NewsbreakComprehension
{
    public class NewsbreakComprehensionDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public NewsbreakComprehensionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }
        public NewsbreakComprehensionDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }
        public NewsbreakComprehensionPOCOs GetDatasetData(int dataset)
        {
            // The dataset number is the lookup key as invariant text, so 3 reads "3". A missing
            // field key in the returned dictionary throws KeyNotFoundException.
            var content = _dynamicDataProvider.Get<Dictionary<string, object>>(dataset.ToString(CultureInfo.InvariantCulture));

            var nbc = new NewsbreakComprehensionPOCOs
            {
                Dataset = dataset,
                ArticleTitle = System.Convert.ToString(content["ArticleTitle"]),
                ArticleText = System.Convert.ToString(content["ArticleText"]),
                ArticleByline = System.Convert.ToString(content["ArticleByline"]),
                ArticlePublicationDate = System.Convert.ToString(content["ArticlePublicationDate"]),
                MainIdea = System.Convert.ToString(content["MainIdea"]),
            };
            Dictionary<string, object>[] contentQuestions = _dynamicDataProvider.ToArrayOfDictionaries(content["Questions"]);
            var questions = new List<NbComprehensionQuestionData>();

            foreach (var contentQuestion in contentQuestions)
            {
                var question = new NbComprehensionQuestionData
                {
                    Skill = (string)contentQuestion["Skill"],
                    SupportedSkill = (string)contentQuestion["SupportedSkill"],
                    QuestionText = (string)contentQuestion["QuestionText"],
                    QuestionType = (string)contentQuestion["QuestionType"],
                };
                var answers = _dynamicDataProvider.ToStringList(contentQuestion["Answers"]);
                var rawAnswers = _dynamicDataProvider.ToStringList(contentQuestion["Answers"]);
                // Empty strings are removed from answers while the loop walks rawAnswers. Each
                // Remove drops the first remaining empty entry, so every empty entry goes.
                foreach (var answer in rawAnswers.Where(answer => answer.Equals(string.Empty)))
                {
                    answers.Remove(answer);
                }

                var correctAnswers = new List<string>();
                // Correct answers are positional: the first one or the first two non-empty answers
                // in the data, depending on type. Any other type yields no correct answers. A
                // multiple-correct type with fewer than two non-empty answers throws on
                // answers[1].
                switch (question.QuestionType)
                {
                    case "multiple choice":
                    case "supporting detail":
                        correctAnswers.Add(answers[0]);
                        break;
                    case "multiple correct":
                    case "multiple supporting details":
                        correctAnswers.Add(answers[0]);
                        correctAnswers.Add(answers[1]);
                        break;
                }
                question.Answers = answers;
                question.CorrectAnswers = correctAnswers;
                questions.Add(question);
            }
            nbc.Questions = questions;

            return nbc;
        }
    }
}
