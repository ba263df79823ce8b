/*
 * Builds a ListeningWithAPurposeDataCollection for one dataset from the dynamic data provider's
 * dictionary form of JSON. The constructor that takes json loads it into the provider first, so
 * GetDatasetData can read it. Each QuestionInfos entry becomes one question, filled from its
 * QuestionItems by matching each item's Description. Dataset-level names come from the first
 * non-empty matching item seen across all entries.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ListeningWithAPurpose
{
	public class ListeningWithAPurposeDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;
		private readonly ILogger _logger;

		public ListeningWithAPurposeDataProvider(IDynamicDataProvider dynamicDataProvider, ILogger logger)
		{
			_dynamicDataProvider = dynamicDataProvider;
			_logger = logger;
		}

		public ListeningWithAPurposeDataProvider(string json, IDynamicDataProvider dynamicDataProvider, ILogger logger) : this(dynamicDataProvider, logger)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		public ListeningWithAPurposeDataCollection GetDatasetData(int dataset)
		{
			Dictionary<string, object> response = _dynamicDataProvider.GetDatasetJson(dataset);

			// The dataset number read from the response, not the argument, labels the collection
			// and the error message below.
			int test = Convert.ToInt32(response["Dataset"]);
			var data = new ListeningWithAPurposeDataCollection(test);
			var mainList = _dynamicDataProvider.ToArrayOfDictionaries(response["QuestionInfos"]);
			// A missing QuestionInfos list yields an empty collection, and an entry with no
			// QuestionItems adds no question.
			if (mainList != null)
			{
				foreach (var list in mainList)
				{
					var itemList = _dynamicDataProvider.ToArrayOfDictionaries(list["QuestionItems"]);
					if (itemList != null)
					{
						var questionData = new ListeningWithAPurposeDataCollection.ListeningWithAPurposeData();
						
						foreach (Dictionary<string, object> item in itemList)
						{
							var itemText = item["Text"].ToString().Trim();

							// Blank or "N/A" items are skipped, so that field stays unset when
							// IsComplete judges the question.
							if (String.IsNullOrEmpty(itemText) || itemText == "N/A") continue;

							// Any Description not listed here rejects the whole dataset with an
							// ArgumentException.
							switch (item["Description"].ToString())
							{
								case "Data Set Name":
									// The first non-empty value wins; later entries repeating Data
									// Set Name, Skill Name or Grade Level do not overwrite it.
									if (String.IsNullOrEmpty(data.DataSetName)) data.DataSetName = itemText;
									break;
								case "Skill Name":
									if (String.IsNullOrEmpty(data.SkillName)) data.SkillName = itemText;
									break;
								case "Grade Level":
									if (String.IsNullOrEmpty(data.GradeLevel)) data.GradeLevel = itemText;
									break;
								case "Question":
									questionData.Question = itemText;
									break;
								case "Question Audio":
									questionData.QuestionAudio = itemText;
									break;
								case "Answer":
									questionData.Answer = itemText;
									break;
								case "Answer Audio":
									questionData.AnswerAudio = itemText;
									break;
								case "Distractor 1":
									questionData.Distractor1 = itemText;
									break;
								case "Distractor 1 Audio":
									questionData.Distractor1Audio = itemText;
									break;
								case "Distractor 2":
									questionData.Distractor2 = itemText;
									break;
								case "Distractor 2 Audio":
									questionData.Distractor2Audio = itemText;
									break;
								case "Distractor 3":
									questionData.Distractor3 = itemText;
									break;
								case "Distractor 3 Audio":
									questionData.Distractor3Audio = itemText;
									break;
								case "Question Word":
									questionData.QuestionWord = itemText;
									break;
								case "Important Word":
									questionData.ImportantWords = itemText;
									break;
								default:
									throw new ArgumentException(string.Format("Unacceptable description found in ListeningWithAPurpose JSON: [{0}]",item["Description"]));
							}
						}

						// A question failing IsComplete throws instead of being dropped, so one
						// bad entry rejects the whole dataset.
						if (questionData.IsComplete()) data.Questions.Add(questionData);
						else throw new ArgumentException(string.Format("Unacceptable question found in ListeningWithAPurpose JSON (DS {0})", test));
					}
				}
			}

			return data;
		}
	}
}
