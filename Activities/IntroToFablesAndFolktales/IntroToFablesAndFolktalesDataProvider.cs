/*
 * Builds an IntroToFablesAndFolktalesData object from one dataset of JSON held by an injected
 * dynamic data provider. The second constructor loads the JSON before GetDatasetData reads from
 * it. Each question info's items are matched by their "Description" string. Their "Text" fills
 * either a page record or the one shared Question object. Pages for every question number except
 * ActualQuestionNumber are appended in order.
 */
using System;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.IntroToFablesAndFolktales
{
	public class IntroToFablesAndFolktalesDataProvider
	{
		/// <summary>
		/// Question number whose page is not kept; its question fields still reach Question.
		/// </summary>
		private const int ActualQuestionNumber = 9;
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public IntroToFablesAndFolktalesDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Loads the JSON into the provider, so GetDatasetData works without a separate load call.
		/// </summary>
		public IntroToFablesAndFolktalesDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}
		public IntroToFablesAndFolktalesData GetDatasetData(int dataset)
		{
			var datasetData = _dynamicDataProvider.GetDatasetJson(dataset);
			var introToFablesAndFolktalesData = new IntroToFablesAndFolktalesData()
			{
				Dataset = Convert.ToInt32(datasetData["Dataset"]),
			};

			var questionInfosArray = _dynamicDataProvider.ToArrayOfDictionaries(datasetData["QuestionInfos"]);
			// With no QuestionInfos array, the result carries only the Dataset number.
			if (questionInfosArray == null)
			{
				return introToFablesAndFolktalesData;
			}

			foreach (var questionInfos in questionInfosArray)
			{
				var questionNumber = Convert.ToInt32(questionInfos["QuestionNumber"]);
				var questionItemArray = _dynamicDataProvider.ToArrayOfDictionaries(questionInfos["QuestionItems"]);

				var pageData = new IntroToFablesAndFolktalesData.PageData();
				foreach (var questionItem in questionItemArray)
				{
					// Unmatched descriptions are ignored, and a repeated description overwrites
					// the earlier value.
					switch (questionItem["Description"] as string)
					{
						case "Page Number":
							pageData.PageNumber = Convert.ToInt32(questionItem["Text"]);
							break;
						case "Page Text":
							pageData.Text = questionItem["Text"] as string;
							break;
						case "Should Move On Button Show":
							var text = questionItem["Text"] as string;
							// A null Text throws NullReferenceException, and text other than true
							// or false throws FormatException.
							var shouldMoveOnButtonShow = bool.Parse(text.ToLower());
							pageData.ShowMoveOn = shouldMoveOnButtonShow;
							break;
						case "Question Text":
							// Every question number writes to the same Question, so the last
							// matching item wins.
							introToFablesAndFolktalesData.Question.Question = questionItem["Text"] as string;
							break;
						case "Correct Answer":
							introToFablesAndFolktalesData.Question.CorrectAnswer = questionItem["Text"] as string;
							break;
						case "Distractor1":
							introToFablesAndFolktalesData.Question.Distractor1 = questionItem["Text"] as string;
							break;
						case "Distractor2":
							introToFablesAndFolktalesData.Question.Distractor2 = questionItem["Text"] as string;
							break;
						case "Distractor3":
							introToFablesAndFolktalesData.Question.Distractor3 = questionItem["Text"] as string;
							break;
					}
				}
				// For example, question 3 adds its page, while question 9 only sets Question
				// fields.
				if (questionNumber != ActualQuestionNumber)
				{
					introToFablesAndFolktalesData.Pages.Add(pageData);
				}
			}
			
			return introToFablesAndFolktalesData;
		}
	}
}
