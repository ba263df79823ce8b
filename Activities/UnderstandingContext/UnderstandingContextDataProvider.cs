/*
 * Builds an UnderstandingContextData from a dataset's JSON by reading its "QuestionData" array and
 * turning each entry into a question, keeping their order.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Framework;

namespace Imagine.Activities.UnderstandingContext
{
	public class UnderstandingContextDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public UnderstandingContextDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		public UnderstandingContextData GetDatasetData(int dataset)
		{
			// The dataset JSON must be a string-keyed dictionary holding "QuestionData", or the
			// cast or the key lookup throws.
			var data = _dynamicDataProvider.ToArrayOfDictionaries(((Dictionary<string, object>)_dynamicDataProvider.GetDatasetJson(dataset))["QuestionData"]);

			var questions = new List<UnderstandingContextData.UnderstandingContextQuestion>();

			foreach (var q in data)
			{
				var sentence = q["Sentence"].ToString();
				var context = _dynamicDataProvider.ToStringArray(q["Context"]);
				// Clues is an array of arrays, so each inner element is converted to its own
				// string array, giving one clue list per slot.
				var clues = _dynamicDataProvider.ToObjectArray(q["Clues"]);
				var cleanClues = new List<string[]>();
				foreach (var c2 in clues)
				{
					cleanClues.Add(_dynamicDataProvider.ToStringArray(c2));
				}
				var c = cleanClues.ToArray();
				var words = _dynamicDataProvider.ToStringArray(q["Words"]);
				var question = new UnderstandingContextData.UnderstandingContextQuestion(sentence, context, c, words);
				questions.Add(question);
			}

			return new UnderstandingContextData(questions.ToArray());
		}
	}
}
