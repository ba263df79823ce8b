/*
 * Reads one activity's book, story map and multiple-choice content from JSON held by an injected
 * dynamic data provider. Each public getter asks the provider for the numbered dataset with
 * GetDatasetJson, narrows it to a named section with ToDictionary or ToArrayOfDictionaries, then
 * casts one field to string. Nothing is cached, so every call fetches and converts its section
 * again, and all loaded state lives in the provider. A key that is absent from a converted section
 * throws KeyNotFoundException, and a non-string value fails the cast.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;

namespace Imagine.Activities.WhatsTheStory
{
	public class WhatsTheStoryDataProvider
	{
		/// <summary>
		/// Sole holder of the content; every getter reads through it, so swapping or reloading it
		/// changes what all getters return.
		/// </summary>
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public WhatsTheStoryDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Chains to the one-argument constructor first so the field is assigned before LoadJson is
		/// called on it.
		/// </summary>
		public WhatsTheStoryDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		/// <summary>
		/// Reads the same four keys as GetStoryMapData, but from the CompletedStoryMapData section
		/// rather than StoryMapData.
		/// </summary>
		private Dictionary<string, object> GetCompletedStoryMapData(int dataset)
		{
			var aDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
			return _dynamicDataProvider.ToDictionary(aDictionary["CompletedStoryMapData"]);
		}
		public string GetCompletedStoryMapSetting(int dataset)
		{
			return (string)GetCompletedStoryMapData(dataset)["Setting"];
		}
		public string GetCompletedStoryMapCharacter(int dataset)
		{
			return (string)GetCompletedStoryMapData(dataset)["Character"];
		}
		public string GetCompletedStoryMapProblem(int dataset)
		{
			return (string)GetCompletedStoryMapData(dataset)["Problem"];
		}
		public string GetCompletedStoryMapSolution(int dataset)
		{
			return (string)GetCompletedStoryMapData(dataset)["Solution"];
		}

		/// <summary>
		/// Shared root for the title, glossary and page getters; each of them reaches BookData by
		/// calling this afresh.
		/// </summary>
		private Dictionary<string, object> GetBookData(int dataset)
		{
			var aDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
			return _dynamicDataProvider.ToDictionary(aDictionary["BookData"]);
		}
		private Dictionary<string, object>[] GetGlossaryWordData(int dataset)
		{
			return _dynamicDataProvider.ToArrayOfDictionaries(GetBookData(dataset)["GlossaryWords"]);
		}
		private Dictionary<string, object>[] GetPageData(int dataset)
		{
			return _dynamicDataProvider.ToArrayOfDictionaries(GetBookData(dataset)["Pages"]);
		}
		public string GetBookTitle(int dataset)
		{
			return (string)GetBookData(dataset)["Title"];
		}
		/// <summary>
		/// An empty GlossaryWords array gives 0, and then every index passed to the glossary
		/// getters below throws.
		/// </summary>
		public int GetGlossaryWordCount(int dataset)
		{
			return GetGlossaryWordData(dataset).Length;
		}
		/// <summary>
		/// Index is zero-based; the bounds check and the read each rebuild the glossary array, so
		/// one call converts it twice.
		/// </summary>
		public string GetGlossaryWord(int dataset, int index)
		{
			if (index < 0 || index >= GetGlossaryWordData(dataset).Length)
				throw new IndexOutOfRangeException("Invalid glossary word index");
			return (string)GetGlossaryWordData(dataset)[index]["Word"];
		}
		public string GetGlossaryWordDefinition(int dataset, int index)
		{
			if (index < 0 || index >= GetGlossaryWordData(dataset).Length)
				throw new IndexOutOfRangeException("Invalid glossary word index");
			return (string)GetGlossaryWordData(dataset)[index]["Definition"];
		}
		public string GetGlossaryWordPartOfSpeech(int dataset, int index)
		{
			if (index < 0 || index >= GetGlossaryWordData(dataset).Length)
				throw new IndexOutOfRangeException("Invalid glossary word index");
			return (string)GetGlossaryWordData(dataset)[index]["PartOfSpeech"];
		}
		/// <summary>
		/// Counts pages; page getters take numbers from 1 to this count.
		/// </summary>
		public int GetPageCount(int dataset)
		{
			return GetPageData(dataset).Length;
		}
		/// <summary>
		/// pageNumber is one-based: with 3 pages, page 1 reads element 0 and page 3 reads element
		/// 2, while 0 or 4 throws IndexOutOfRangeException.
		/// </summary>
		public string GetPageLeftSideText(int dataset, int pageNumber)
		{
			if (pageNumber - 1 < 0 || pageNumber - 1 >= GetPageData(dataset).Length)
				throw new IndexOutOfRangeException("Invalid page number");
			// Only page text goes through ReplaceCurlyPunctuation; glossary, story map and
			// multiple-choice strings are returned as stored.
			return ((string)GetPageData(dataset)[pageNumber - 1]["LeftSideText"]).ReplaceCurlyPunctuation();
		}
		public string GetPageRightSideText(int dataset, int pageNumber)
		{
			if (pageNumber - 1 < 0 || pageNumber - 1 >= GetPageData(dataset).Length)
				throw new IndexOutOfRangeException("Invalid page number");
			return ((string)GetPageData(dataset)[pageNumber - 1]["RightSideText"]).ReplaceCurlyPunctuation();
		}
		/// <summary>
		/// Returns null, not an empty array, when the page has no clickable words, so callers must
		/// test for null before iterating.
		/// </summary>
		public Dictionary<string, object>[] GetPageClickableWordData(int dataset, int pageNumber)
		{
			if (pageNumber - 1 < 0 || pageNumber - 1 >= GetPageData(dataset).Length)
				throw new IndexOutOfRangeException("Invalid page number");
			// The ClickableWord value is read once as a plain object array just to test its
			// length, then converted again below into dictionaries.
			var clickableWordArray = _dynamicDataProvider.ToObjectArray(GetPageData(dataset)[pageNumber - 1]["ClickableWord"]);
			if (clickableWordArray.Length == 0)
				return null;
			return _dynamicDataProvider.ToArrayOfDictionaries(GetPageData(dataset)[pageNumber - 1]["ClickableWord"]);
		}

		/// <summary>
		/// Holds four question sections (setting, character, problem, solution), each read through
		/// the same three keys: CorrectText, Distractor1 and Distractor2.
		/// </summary>
		private Dictionary<string, object> GetMultipleChoiceData(int dataset)
		{
			var aDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
			return _dynamicDataProvider.ToDictionary(aDictionary["MultipleChoiceData"]);
		}
		/// <summary>
		/// Public so a caller can take the whole setting question at once instead of making three
		/// separate getter calls.
		/// </summary>
		public Dictionary<string, object> GetMultipleChoiceSettingData(int dataset)
		{
			return _dynamicDataProvider.ToDictionary(GetMultipleChoiceData(dataset)["SettingMultipleChoice"]);
		}
		public string GetSettingCorrectText(int dataset)
		{
			return (string)GetMultipleChoiceSettingData(dataset)["CorrectText"];
		}
		public string GetSettingDistractor1(int dataset)
		{
			return (string)GetMultipleChoiceSettingData(dataset)["Distractor1"];
		}
		public string GetSettingDistractor2(int dataset)
		{
			return (string)GetMultipleChoiceSettingData(dataset)["Distractor2"];
		}
		/// <summary>
		/// Same shape as the setting question, taken from CharacterMultipleChoice.
		/// </summary>
		public Dictionary<string, object> GetMultipleChoiceCharacterData(int dataset)
		{
			return _dynamicDataProvider.ToDictionary(GetMultipleChoiceData(dataset)["CharacterMultipleChoice"]);
		}
		public string GetCharacterCorrectText(int dataset)
		{
			return (string)GetMultipleChoiceCharacterData(dataset)["CorrectText"];
		}
		public string GetCharacterDistractor1(int dataset)
		{
			return (string)GetMultipleChoiceCharacterData(dataset)["Distractor1"];
		}
		public string GetCharacterDistractor2(int dataset)
		{
			return (string)GetMultipleChoiceCharacterData(dataset)["Distractor2"];
		}
		/// <summary>
		/// Same shape again, from ProblemMultipleChoice.
		/// </summary>
		public Dictionary<string, object> GetMultipleChoiceProblemData(int dataset)
		{
			return _dynamicDataProvider.ToDictionary(GetMultipleChoiceData(dataset)["ProblemMultipleChoice"]);
		}
		public string GetProblemCorrectText(int dataset)
		{
			return (string)GetMultipleChoiceProblemData(dataset)["CorrectText"];
		}
		public string GetProblemDistractor1(int dataset)
		{
			return (string)GetMultipleChoiceProblemData(dataset)["Distractor1"];
		}
		public string GetProblemDistractor2(int dataset)
		{
			return (string)GetMultipleChoiceProblemData(dataset)["Distractor2"];
		}
		/// <summary>
		/// Same shape again, from SolutionMultipleChoice.
		/// </summary>
		public Dictionary<string, object> GetMultipleChoiceSolutionData(int dataset)
		{
			return _dynamicDataProvider.ToDictionary(GetMultipleChoiceData(dataset)["SolutionMultipleChoice"]);
		}
		public string GetSolutionCorrectText(int dataset)
		{
			return (string)GetMultipleChoiceSolutionData(dataset)["CorrectText"];
		}
		public string GetSolutionDistractor1(int dataset)
		{
			return (string)GetMultipleChoiceSolutionData(dataset)["Distractor1"];
		}
		public string GetSolutionDistractor2(int dataset)
		{
			return (string)GetMultipleChoiceSolutionData(dataset)["Distractor2"];
		}

		/// <summary>
		/// Separate from the completed story map: the keys match, but values come from the
		/// StoryMapData section of the same dataset.
		/// </summary>
		private Dictionary<string, object> GetStoryMapData(int dataset)
		{
			var aDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
			return _dynamicDataProvider.ToDictionary(aDictionary["StoryMapData"]);
		}
		public string GetStoryMapSetting(int dataset)
		{
			return (string)GetStoryMapData(dataset)["Setting"];
		}
		public string GetStoryMapCharacter(int dataset)
		{
			return (string)GetStoryMapData(dataset)["Character"];
		}
		public string GetStoryMapProblem(int dataset)
		{
			return (string)GetStoryMapData(dataset)["Problem"];
		}
		public string GetStoryMapSolution(int dataset)
		{
			return (string)GetStoryMapData(dataset)["Solution"];
		}
	}
}
