/*
 * Builds question data for one dataset from dynamic JSON data reached through the inherited
 * DynamicDataProvider. GetAOYODatasetData finds the dataset object whose number matches, then
 * converts each of its question dictionaries into a question object. Each question also gets
 * feedback content picked by its FeedbackType string, plus Venn diagram texts when present.
 * LoadTimeToReadJson asks the provider to load a fixed JSON file unless CurrentlyLoadedJsonFile
 * already equals that path.
 */
using System;
using System.Collections.Generic;

using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using Imagine.Activities.TimeToRead;

namespace Imagine.Activities.AnswerOnYourOwn
{
	public class AnswerOnYourOwnDataProvider : TimeToReadDataProvider
	{
		public AnswerOnYourOwnDataProvider (IDynamicDataProvider dynamicDataProvider): base (dynamicDataProvider)
		{
		}

		public AnswerOnYourOwnDataProvider (string json, IDynamicDataProvider dynamicDataProvider): base (json, dynamicDataProvider)
		{
		}

		/// <summary>
		/// Static, so every instance compares CurrentlyLoadedJsonFile against the same path.
		/// </summary>
		static string TimeToReadJsonPath = "DynamicData/TimeToRead.json";

		public void LoadTimeToReadJson ()
		{
			if (CurrentlyLoadedJsonFile != TimeToReadJsonPath) {
				DynamicDataProvider.LoadJsonFile (TimeToReadJsonPath); 	
			}

		}

		/// <summary>
		/// Questions is never null; when no dataset matches, it is an empty list.
		/// </summary>
		public AnswerOnYourOwnDatasetData GetAOYODatasetData (int datasetNum)
		{
			return new AnswerOnYourOwnDatasetData () {
				Dataset = datasetNum,
				Questions = GetListOfQuestions (datasetNum)
			};
		}

		/// <summary>
		/// Scans datasets in order and stops at the first match, so with datasets numbered 1, 2, 2
		/// and datasetNum 2, only the first dataset 2 contributes questions. Every dataset object
		/// up to the match must have a "Dataset" key, because the Dictionary indexer throws on a
		/// missing key.
		/// </summary>
		List<AnswerOnYourOwnQuestionData> GetListOfQuestions (int datasetNum)
		{
			var listOfQuestions = new List<AnswerOnYourOwnQuestionData> ();
			var datasetsArray = DynamicDataProvider.GetDatasetObjects ();
			foreach (var datasetDic in datasetsArray) {
				var datasetNumber = Convert.ToInt32 (datasetDic ["Dataset"]);
				if (datasetNum == datasetNumber) {
					var questionsArray = DynamicDataProvider.ToArrayOfDictionaries (datasetDic ["Questions"]);
					// A dataset with no convertible questions yields an empty list rather than an
					// error.
					if (questionsArray == null) {
						// there are not questions, just bail out
						break;
					}
					for (int i = 0; i < questionsArray.Length; i++) {
						listOfQuestions.Add (ConvertDictionaryToQuestionData (questionsArray [i]));
					}
					break;
				}
			}
			return listOfQuestions;
		}

		/// <summary>
		/// Every key read unconditionally here must exist in the dictionary, or the indexer throws.
		/// Non-string values read with "as string" become null, and Convert.ToInt32 turns a null
		/// value into 0.
		/// </summary>
		AnswerOnYourOwnQuestionData ConvertDictionaryToQuestionData (Dictionary<string,object> questionDictionary)
		{
			var questionData = new AnswerOnYourOwnQuestionData ();
			questionData.Dataset = Convert.ToInt32 (questionDictionary ["Dataset"]);
			questionData.Question = questionDictionary ["Question"] as string;
			questionData.StartingPageNumber = Convert.ToInt32 (questionDictionary ["StartingPageNumber"]);
			questionData.CorrectAnswer = questionDictionary ["CorrectAnswer"] as string;
			questionData.Distractor1 = questionDictionary ["Distractor1"] as string;
			questionData.Distractor2 = questionDictionary ["Distractor2"] as string;
			questionData.Feedback1MediaName = questionDictionary ["Feedback1MediaName"] as string;
			questionData.HasFeedback1B = Convert.ToBoolean (questionDictionary ["HasFeedback1B"]);
			// Feedback1BMediaName is read only when the flag is true, so the key may be absent
			// otherwise.
			if (questionData.HasFeedback1B)
				questionData.Feedback1BMediaName = questionDictionary ["Feedback1BMediaName"] as string;
			questionData.FeedbackType = questionDictionary ["FeedbackType"] as string;
			// The match ignores case because of ToLower. A null or unrecognised type leaves Words,
			// Sentences and GraphicOverlay unset. The "sentence" case reads the plural "Sentences"
			// key.
			if (questionData.FeedbackType != null) {
				switch (questionData.FeedbackType.ToLower()) {
				case "words":
					var wordsArray = DynamicDataProvider.ToArrayOfDictionaries (questionDictionary ["Words"]);
					questionData.Words = GetWordTextAudios (wordsArray);
					break;
				case "sentence":
					var sentencesArray = DynamicDataProvider.ToArrayOfDictionaries (questionDictionary ["Sentences"]);
					questionData.Sentences = GetSentenceTextAudios (sentencesArray);
					break;
				case "graphic":
					var graphicDic = DynamicDataProvider.ToDictionary (questionDictionary ["GraphicOverlay"]);
					questionData.GraphicOverlay = GetGraphicOverlay (graphicDic);
					break;
				}
			}
			// The "VennDiagramTexts" key must exist, but VennDiagramTexts is assigned only when
			// its value converts to a non-null dictionary.
			var vennDiagramText = DynamicDataProvider.ToDictionary (questionDictionary ["VennDiagramTexts"]);

			if (vennDiagramText != null)
				questionData.VennDiagramTexts = GetVennDiagramText (vennDiagramText);

			return questionData;
		}

		/// <summary>
		/// A null "Texts" value leaves Texts unset. Non-string entries become empty strings, so
		/// ["a", 5] yields ["a", ""].
		/// </summary>
		VennDiagramText GetVennDiagramText (Dictionary<string, object> vennDiagramDictionary)
		{
			var VennDiagramText = new VennDiagramText ();
			VennDiagramText.LeftHeading = vennDiagramDictionary ["LeftHeading"] as string;
			VennDiagramText.RightHeading = vennDiagramDictionary ["RightHeading"] as string;
			var textsArray = DynamicDataProvider.ToObjectArray (vennDiagramDictionary ["Texts"]);
			if (textsArray != null) {
				VennDiagramText.Texts = new string[textsArray.Length];
				for (int i = 0; i < textsArray.Length; i++) {
					VennDiagramText.Texts [i] = textsArray [i] as string;
					if (VennDiagramText.Texts [i] == null) {
						VennDiagramText.Texts [i] = ""; // to keep things simple
					}
				}
			}
			return VennDiagramText;
		}

		/// <summary>
		/// A null array gives an empty list. Page goes through Convert.ToInt32, so a value of "3"
		/// becomes 3.
		/// </summary>
		List<TextAudio> GetWordTextAudios (Dictionary<string,object> [] wordsArray)
		{
			var listOfTextAudios = new List<TextAudio> ();
			if (wordsArray != null) {
				for (int i = 0; i < wordsArray.Length; i++) {
					var ta = new TextAudio ();
					ta.AudioName = wordsArray [i] ["AudioName"] as string;
					ta.Text = wordsArray [i] ["Text"] as string;
					ta.Page = Convert.ToInt32 (wordsArray [i] ["Page"]);
					listOfTextAudios.Add (ta);
				}
			}
			return listOfTextAudios;
		}

		/// <summary>
		/// Same conversion as the word list, applied to sentence entries.
		/// </summary>
		List<TextAudio> GetSentenceTextAudios (Dictionary<string,object> [] sentencesArray)
		{
			var listOfTextAudios = new List<TextAudio> ();
			if (sentencesArray != null) {
				for (int i = 0; i < sentencesArray.Length; i++) {
					var ta = new TextAudio ();
					ta.AudioName = sentencesArray [i] ["AudioName"] as string;
					ta.Text = sentencesArray [i] ["Text"] as string;
					ta.Page = Convert.ToInt32 (sentencesArray [i] ["Page"]);
					listOfTextAudios.Add (ta);
				}
			}
			return listOfTextAudios;
		}

		/// <summary>
		/// A null dictionary returns a GraphicAudio whose fields keep their defaults.
		/// </summary>
		GraphicAudio GetGraphicOverlay (Dictionary<string,object> graphicArray)
		{
			var graphicsAudio = new GraphicAudio ();
			if (graphicArray != null) {
				graphicsAudio.AudioName = graphicArray ["AudioName"] as string;
				graphicsAudio.Text = graphicArray ["Text"] as string;
				graphicsAudio.Page = Convert.ToInt32 (graphicArray ["Page"]);
				graphicsAudio.GraphicName = graphicArray ["GraphicName"] as string;
			}
			return graphicsAudio;
		}

		/// <summary>
		/// Recognises the same three strings, ignoring case, as the FeedbackType switch and maps
		/// anything else to None. typeString must be non-null, because ToLower is called on it
		/// directly.
		/// </summary>
		AnswerOnYourOwnFeedBack2Type ConvertStringToFeedbackType (string typeString)
		{
			switch (typeString.ToLower()) {
			case "words":
				return AnswerOnYourOwnFeedBack2Type.Words;
			case "sentence":
				return AnswerOnYourOwnFeedBack2Type.Sentence;
			case "graphic":
				return AnswerOnYourOwnFeedBack2Type.Graphic;
			}
			return AnswerOnYourOwnFeedBack2Type.None;
		}
	}
}
