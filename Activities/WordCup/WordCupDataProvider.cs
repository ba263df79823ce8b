/*
 * Turns one dataset of the loaded JSON into WordCupQuestion objects for the activity. The JSON
 * constructor loads data into the dynamic data provider, which must hold data before
 * GetQuestionsForDataset is called. Each question dictionary goes through GetQuestion, which reads
 * its fields and builds the question's text and audio through the passed factories and media set.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using System;

namespace Imagine.Activities.WordCup
{
	public class WordCupDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public WordCupDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		public WordCupDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
			: this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		public List<WordCupQuestion> GetQuestionsForDataset(ITextFactory textFactory, IAudioFactory audioFactory, IMediaSet mediaSet, int dataset)
		{
			var jsonSet = _dynamicDataProvider.GetDatasetJson(dataset);
			var jsonQuestions = _dynamicDataProvider.ToArrayOfDictionaries(jsonSet["Questions"]);
			
			//Array of question dictionaries.
			var questions = new List<WordCupQuestion>();

			//get model question and add
			var jsonModelQuestion = _dynamicDataProvider.ToDictionary(jsonSet["ModelQuestion"]);
			// The model question always goes first, at index 0, ahead of the dataset's "Questions"
			// entries, which follow in their array order.
			questions.Add(GetQuestion(textFactory, audioFactory, mediaSet, jsonModelQuestion));

			foreach (var jsonQuestion in jsonQuestions)
			{
				questions.Add(GetQuestion(textFactory, audioFactory, mediaSet, jsonQuestion));
			}

			return questions;
		}

		private WordCupQuestion GetQuestion(ITextFactory textFactory, IAudioFactory audioFactory, IMediaSet mediaSet, Dictionary<string, object> jsonQuestion)
		{
			// The stored QuestionNumber is shifted by one, so a stored 0 becomes 1.
			// WordCupQuestion uses this number in its audio names and gives completed-sentence
			// audio only to number 1.
			var questionNumber = Convert.ToInt32(jsonQuestion["QuestionNumber"]) + 1;
			var target = (string)jsonQuestion["Target"];
			var distractor1 = (string)jsonQuestion["Distractor1"];
			var distractor2 = (string)jsonQuestion["Distractor2"];
			var sentenceWithBlank = (string)jsonQuestion["SentenceWithBlank"];
			string redoSentenceWithBlank = null;
			// RedoSentenceWithBlank is optional. When the key is absent, null is passed and the
			// question gets no redo sentence.
			if (jsonQuestion.ContainsKey("RedoSentenceWithBlank"))
			{
				redoSentenceWithBlank = (string)jsonQuestion["RedoSentenceWithBlank"];
			}

			var wordCupQuestion = new WordCupQuestion(textFactory, audioFactory, mediaSet, questionNumber, target, sentenceWithBlank,
				new List<string>{distractor1, distractor2}, redoSentenceWithBlank);

			return wordCupQuestion;
		}
	}
}
