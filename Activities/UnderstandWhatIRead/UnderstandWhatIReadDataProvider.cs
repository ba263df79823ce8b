/*
 * Reads one numbered dataset from an IDynamicDataProvider, optionally loaded from a JSON string
 * first, into a UWIRDatasetData. The book fields are converted directly. The four question arrays
 * (Questions, PreQuestions, MidQuestions, EndQuestions) are each built by GetQuestionsFromData.
 * All values are looked up by fixed key names and converted with System.Convert, so a missing key
 * throws KeyNotFoundException from the dictionary indexer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.UnderstandWhatIRead
{
	public class UnderstandWhatIReadDataProvider
	{
	    readonly IDynamicDataProvider _dynamicDataProvider;
		public UnderstandWhatIReadDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
		    _dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Loads the JSON into the provider before any dataset is read from it.
		/// </summary>
		public UnderstandWhatIReadDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
		{
		    _dynamicDataProvider.LoadJson(json);
		}

		public UWIRDatasetData GetDatasetData(int dataset)
		{
		    // The dataset number becomes its lookup key in invariant culture, so 3 is looked up as
		    // "3".
		    var map = _dynamicDataProvider.Get<Dictionary<string, object>>(dataset.ToString(CultureInfo.InvariantCulture));

		    var data = new UWIRDatasetData
		    {
		        BookCategory = Convert.ToString(map["BookCategory"]),
		        BookNum      = Convert.ToInt32(map["BookNum"]),
		        StoryType    = Convert.ToString(map["StoryType"]),
		        UseGlossary  = Convert.ToBoolean(map["UseGlossary"])
		    };

		    var questionData    = _dynamicDataProvider.ToArrayOfDictionaries(map["Questions"]);
		    data.Questions      = GetQuestionsFromData(questionData);

		    var preQuestionData = _dynamicDataProvider.ToArrayOfDictionaries(map["PreQuestions"]);
		    data.PreQuestions   = GetQuestionsFromData(preQuestionData);

		    var midQuestionData = _dynamicDataProvider.ToArrayOfDictionaries(map["MidQuestions"]);
		    data.MidQuestions   = GetQuestionsFromData(midQuestionData);

            var endQuestionData = _dynamicDataProvider.ToArrayOfDictionaries(map["EndQuestions"]);
            data.EndQuestions   = GetQuestionsFromData(endQuestionData);

		    return data;
		}

        /// <summary>
        /// Builds one UWIRQuestionData per dictionary, in input order. Numeric codes are cast to
        /// FeedbackType without checking that the value is defined.
        /// </summary>
        private List<UWIRQuestionData> GetQuestionsFromData(IEnumerable<Dictionary<string, object>> questionData)
        {
            var questions = new List<UWIRQuestionData>();

            foreach (var questionItem in questionData)
            {
                var question = new UWIRQuestionData
                {
                    Question            = Convert.ToString(questionItem["Question"]),
                    StubQuestion        = Convert.ToString(questionItem["StubQuestion"]),
                    Type                = Convert.ToString(questionItem["Type"]),
                    Skill               = Convert.ToString(questionItem["Skill"]),
                    GlossaryWord        = Convert.ToString(questionItem["GlossaryWord"]),
                    GlossaryWordBox     = Convert.ToInt32(questionItem["GlossaryWordBox"]),
                    HasGraphicOrganizer = Convert.ToBoolean(questionItem["HasGraphicOrganizer"]),
                    ShuffleAnswers      = Convert.ToBoolean(questionItem["ShuffleAnswers"]),
                    PlaysQaAudio        = Convert.ToBoolean(questionItem["PlaysQaAudio"]),
                    Summary             = (FeedbackType) Convert.ToInt32(questionItem["Summary"]),
                    Fb1                 = (FeedbackType) Convert.ToInt32(questionItem["Fb1"]),
                    Fb2                 = (FeedbackType) Convert.ToInt32(questionItem["Fb2"]),
                    Fb3                 = (FeedbackType) Convert.ToInt32(questionItem["Fb3"]),
                    PageLimit           = Convert.ToInt32(questionItem["PageLimit"])
                };

                var highlight        = _dynamicDataProvider.ToStringList(questionItem["HighlightOnFb"]);
                var answers          = _dynamicDataProvider.ToStringList(questionItem["Answers"]);

                // The page list is read before any question is added. A question whose
                // IncorrectPages converts to null is dropped from the result entirely, even though
                // its other fields were already read.
                var incorrectPages   = _dynamicDataProvider.ToArrayOfDictionaries(questionItem["IncorrectPages"]);

                if (incorrectPages == null)
                    continue;

                // ToList runs the mapping at once, so any bad page entry throws here rather than
                // when the list is read later.
                var incorrectedPages = incorrectPages.Select(pageItem => new UWIRFeedbackPage {

                    PageNumber       = Convert.ToInt32(pageItem["PageNumber"]),
                    HasFeedbackGraphic = Convert.ToBoolean(pageItem["HasFeedbackGraphic"]),
                    Box              = Convert.ToInt32(pageItem["Box"]),
                    Line             = Convert.ToInt32(pageItem["Line"]),
                }).ToList();
                
                question.HighlightOnFb  = highlight;
                question.Answers        = answers;
                question.IncorrectPages = incorrectedPages;

                questions.Add(question);
            }
            
            return questions;
        }
	}
}
