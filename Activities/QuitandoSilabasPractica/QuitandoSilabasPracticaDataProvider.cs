/*
 * Builds a typed QuitandoSilabasPracticaDatasetData for one dataset from dynamic JSON data. All
 * parsing goes through the injected IDynamicDataProvider. The two-argument constructor loads a
 * JSON string into it first, while the one-argument constructor uses it as given. GetDatasetData
 * reads the dataset number, then walks QuestionInfos and each question's QuestionItems. For every
 * item it copies the Text into the QuitandoSilabasPracticaData field that its Description names.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.QuitandoSilabasPractica
{
	public class QuitandoSilabasPracticaDataProvider
	{
		/// <summary>
		/// Shared by both constructors and GetDatasetData, so whatever JSON was loaded into it is
		/// what every later GetDatasetData call reads.
		/// </summary>
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public QuitandoSilabasPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}
		
		/// <summary>
		/// Chaining to the one-argument constructor sets the field before LoadJson runs; without it
		/// the call would dereference a null field.
		/// </summary>
		public QuitandoSilabasPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		/// <summary>
		/// Builds a new result on every call with nothing cached, so two calls for the same dataset
		/// give two separate objects.
		/// </summary>
		public QuitandoSilabasPracticaDatasetData GetDatasetData(int dataset)
		{
			Dictionary<string, object> datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);

			// A boxed number or a numeric string both convert, so 3 or "3" each give 3; null gives
			// 0, a non-numeric string throws FormatException, and a missing "Dataset" key throws
			// KeyNotFoundException.
			int datasetType = Convert.ToInt32(datasetJson["Dataset"]);

			var datasetData = new QuitandoSilabasPracticaDatasetData
			    {
			        DatasetNum = datasetType,
			    };

		    Dictionary<string, object>[] questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["QuestionInfos"]);

			// When QuestionInfos converts to null, the result keeps its dataset number and holds
			// no questions.
			if (questionInfos != null)
			{
			    foreach (Dictionary<string, object> questionInfo in questionInfos)
			    {
			        var questionData = new QuitandoSilabasPracticaData();

			        // Every question must have a QuestionItems key or the indexer throws; when
			        // that converts to null, the question is dropped rather than added empty.
			        Dictionary<string, object>[] questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);

			        if (questionItems != null)
			        {
			            foreach (Dictionary<string, object> questionItem in questionItems)
			            {
			                object description = questionItem["Description"];

			                // Matching is exact and case-sensitive, and items with an unmatched
			                // description are ignored. A repeated description overwrites the
			                // earlier value. A non-string Text stores null through the as cast
			                // instead of throwing. For example, Description "Target Syllable" with
			                // Text "pa" sets TargetSyllable to "pa".
			                switch (description.ToString())
			                {
			                    case "Skill Name":
			                        questionData.SkillName = questionItem["Text"] as string;
			                        break;
			                    case "Target Syllable":
			                        questionData.TargetSyllable = questionItem["Text"] as string;
			                        break;
			                    case "Syllable Location":
			                        questionData.SyllableLocation = questionItem["Text"] as string;
			                        break;
			                    case "Initial Word":
			                        questionData.InitialWord = questionItem["Text"] as string;
			                        break;
			                    case "Initial Word Eng":
			                        questionData.InitialWordEng = questionItem["Text"] as string;
			                        break;
			                    case "First Syllable":
			                        questionData.FirstSyllable = questionItem["Text"] as string;
			                        break;
			                    case "Second Syllable":
			                        questionData.SecondSyllable = questionItem["Text"] as string;
			                        break;
			                    case "Third Syllable":
			                        questionData.ThirdSyllable = questionItem["Text"] as string;
			                        break;
			                    case "Shortened Word":
			                        questionData.ShortenedWord = questionItem["Text"] as string;
			                        break;
			                    case "Shortened Word Eng":
			                        questionData.ShortenedWordEng = questionItem["Text"] as string;
			                        break;
			                    case "First Distractor":
			                        questionData.FirstDistractor = questionItem["Text"] as string;
			                        break;
			                    case "Second Distractor":
			                        questionData.SecondDistractor = questionItem["Text"] as string;
			                        break;
			                }
			            }

			            // Added only after all of its items are read, so any field that no item
			            // supplied keeps the value the new object started with; order follows
			            // QuestionInfos.
			            datasetData.Data.Add(questionData);
			        }
			    }
			}

		    return datasetData;
		}
	}
}
