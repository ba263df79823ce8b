/*
 * Builds an IntroToLiteralQuestionsData for one dataset from JSON held by an IDynamicDataProvider.
 * The constructor that takes JSON loads it into the provider first; the other expects the provider
 * already loaded. GetDatasetData reads the dataset number and then walks each question info's
 * items. It sends each item's Text into one QuestionData per question info, by the item's numeric
 * type and, for type 4, by its Description.
 */
using System;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Framework;

namespace Imagine.Activities.IntroToLiteralQuestions
{
	public class IntroToLiteralQuestionsDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public IntroToLiteralQuestionsDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		public IntroToLiteralQuestionsDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
			: this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		public IntroToLiteralQuestionsData GetDatasetData(int dataset)
		{
			var jsonData = _dynamicDataProvider.GetDatasetJson(dataset);
			var data = new IntroToLiteralQuestionsData
				   {
					   Dataset = Convert.ToInt32(jsonData["Dataset"])
				   };

			var questionInfoJson = _dynamicDataProvider.ToArrayOfDictionaries(jsonData["QuestionInfos"]);
			// With no question infos, the result carries only the dataset number and an empty
			// QuestionDatas.
			if (questionInfoJson == null)
				return data;

			foreach (var questionInfo in questionInfoJson)
			{
				var questionData = new IntroToLiteralQuestionsData.QuestionData();
				var questionItemsJson = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
				foreach (var questionItem in questionItemsJson)
				{
					var questionItemTypeJson = questionItem["QuestionItemType"];
					var questionItemType = Convert.ToInt32(questionItemTypeJson);
					switch (questionItemType)
					{
						// Types 0, 1 and 2 set the question text, append an answer and set the
						// correct feedback; 3 is not handled and reaches default.
						case 0:
							questionData.QuestionText = questionItem["Text"] as string;
							break;
						case 1:
							var answerText = questionItem["Text"] as string;
							questionData.Answers.Add(answerText);
							break;
						case 2:
							questionData.CorrectFeedback = questionItem["Text"] as string;
							break;
						// A type 4 item whose Description matches no case is skipped without
						// error.
						case 4:
							var description = questionItem["Description"] as string;
							while (true)
							{
								switch (description)
								{
									case "Correct Answer Letter":
										questionData.CorrectAnswerLetter = questionItem["Text"] as string;
										break;
									case "Hint Line":
										questionData.HintLine = questionItem["Text"] as string;
										break;
									case "Hint Line Target":
										questionData.HintLineTarget = questionItem["Text"] as string; 
										break;
									case "Question Prompt":
										questionData.QuestionPrompt = questionItem["Text"] as string; 
										break;
									// Type 2 items and this case both write CorrectFeedback, so
									// the later item in the list wins.
									case "Correct Feedback":
										questionData.CorrectFeedback = questionItem["Text"] as string; 
										break;
									case "Target Sentence To Highlight":
										questionData.TargetSentence = questionItem["Text"] as string; 
										break;
									// Pages are appended in item order, not by the number in the
									// description, so an item "Book Page 2" listed first becomes
									// entry 0.
									case "Book Page 1":
									case "Book Page 2":
									case "Book Page 3":
										var bookPageSentence = questionItem["Text"] as string; 
										questionData.BookPagesSentences.Add(bookPageSentence);
										break;
									case "Target Page Sentence 1":
									case "Target Page Sentence 2":
									case "Target Page Sentence 3":
										var targetPageSentence = questionItem["Text"] as string;
										questionData.TargetPageSentences.Add(targetPageSentence);
										break;
								}
								break;
							}
							break;
						default:
							// One unsupported type aborts the whole dataset, and nothing parsed so
							// far is returned.
							throw new ArgumentOutOfRangeException(String.Format("QuestionItemType of {0} is not supported.", questionItemType));
					}
				}
				data.QuestionDatas.Add(questionData);
			}
			
			return data;
		}
	}
}
