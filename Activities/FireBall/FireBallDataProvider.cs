/*
 * Reads one dataset from an IDynamicDataProvider and maps it into a FireBallDatasetData. The
 * result holds the word part string and three question lists: first demo, second demo and main
 * play. Each list comes from converting the matching entry to an array of dictionaries, then
 * copying Target, Distractor1 and Distractor2 from each record.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.FireBall {
	public class FireBallDataProvider {

		private readonly IDynamicDataProvider _dynamicDataProvider;

		public FireBallDataProvider(IDynamicDataProvider dynamicDataProvider) {
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Loads the JSON into the dynamic provider first, so later GetDatasetData calls can read
		/// it.
		/// </summary>
		public FireBallDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider) {
			_dynamicDataProvider.LoadJson(json);
		}

		public FireBallDatasetData GetDatasetData(int dataset) {
			var dict = _dynamicDataProvider.GetDatasetJson(dataset);
			// The lists start empty so AddQuestionsToList can append to them; an empty source
			// array leaves its list empty.
			var ret = new FireBallDatasetData {
					Dataset = dataset,
					FirstDemoQuestions = new List<FireBallQuestionData>(),
					SecondDemoQuestions = new List<FireBallQuestionData>(),
					Questions = new List<FireBallQuestionData>()
				};
			ret.WordPart = (string)dict["WordPart"];

			var listForFQD = _dynamicDataProvider.ToArrayOfDictionaries(dict["FirstDemoQuestions"]);
			AddQuestionsToList(ret.FirstDemoQuestions, listForFQD);

			var listForSQD = _dynamicDataProvider.ToArrayOfDictionaries(dict["SecondDemoQuestions"]);
			AddQuestionsToList(ret.SecondDemoQuestions, listForSQD);

			var listForQ = _dynamicDataProvider.ToArrayOfDictionaries(dict["Questions"]);
			AddQuestionsToList(ret.Questions, listForQ);

			return ret;
		}

		/// <summary>
		/// Appends records in source order, so question order follows the dataset.
		/// </summary>
		private void AddQuestionsToList(List<FireBallQuestionData> questionList, Dictionary<string, object>[] jsonObjects) {
			foreach (var question in jsonObjects) {
				questionList.Add(new FireBallQuestionData {
					Target = question["Target"].ToString(),
					Distractor1 = question["Distractor1"].ToString(),
					Distractor2 = question["Distractor2"] as string,
				});
			}
		}
	}
}
