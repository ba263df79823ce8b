/*
 * Turns one dataset of loaded JSON into a BouncyBlendsData object with one QuestionData per entry
 * in its QuestionInfos array. The JSON is held by the injected IDynamicDataProvider, loaded either
 * by the string constructor or earlier by the caller, and GetDatasetData reads it through that
 * provider. Each question is filled from rows whose Description names a field and whose Text holds
 * its value.
 */
using System;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.BouncyBlends
{
	public class BouncyBlendsDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public BouncyBlendsDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Loads the JSON right away, so GetDatasetData can be called without a separate load step.
		/// </summary>
		public BouncyBlendsDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
			: this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		public BouncyBlendsData GetDatasetData(int dataset)
		{
			var jsonDataset = _dynamicDataProvider.GetDatasetJson(dataset);
			var returnValue = new BouncyBlendsData
			{
				Dataset = Convert.ToInt32(jsonDataset["Dataset"]),
			};

			var jsonQuestions = _dynamicDataProvider.ToArrayOfDictionaries(jsonDataset["QuestionInfos"]);

			// If the provider converts QuestionInfos to null, the method returns null instead of a
			// result with no questions.
			if (jsonQuestions == null) return null;

			foreach (var question in jsonQuestions)
			{
				var jsonQuestion = _dynamicDataProvider.ToArrayOfDictionaries(question["QuestionItems"]);
				var q = new BouncyBlendsData.QuestionData();

				foreach (var questionDatum in jsonQuestion)
				{
					// Rows with any other Description match no case and are skipped.
					switch ((questionDatum["Description"] as string))
					{
						case "SkillName":
							q.Skill = questionDatum["Text"] as string;
							break;
						case "TargetWord":
							q.TargetWord = questionDatum["Text"] as string;
							break;
						case "Distractor1":
							q.Distractors.Insert(0, questionDatum["Text"] as string);
							break;
						case "Distractor2":
							q.Distractors.Insert(1, questionDatum["Text"] as string);
							break;
						case "Distractor3":
							q.Distractors.Insert(2, questionDatum["Text"] as string);
							break;
						case "Distractor4":
							q.Distractors.Insert(3, questionDatum["Text"] as string);
							break;
						case "MaxTime":
							// The time fields are multiplied by 1000, so a Text of 5 becomes 5000,
							// while AdjustmentFreq is stored as given.
							q.TimeData.Max = Convert.ToInt32(questionDatum["Text"]) * 1000;
							break;
						case "MinTime":
							q.TimeData.Min = Convert.ToInt32(questionDatum["Text"]) * 1000;
							break;
						case "StartTime":
							q.TimeData.Start = Convert.ToInt32(questionDatum["Text"]) * 1000;
							break;
						case "Adjustment":
							q.TimeData.Adjustment = Convert.ToInt32(questionDatum["Text"]) * 1000;
							break;
						case "AdjustmentFreq":
							q.TimeData.AdjustmentFrequency = Convert.ToInt32(questionDatum["Text"]);
							break;
					}
				}

				returnValue.Questions.Add(q);
			}

			return returnValue;
		}
	}
}
