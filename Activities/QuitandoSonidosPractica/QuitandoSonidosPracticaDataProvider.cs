/*
 * Turns one dataset of dynamic JSON into a QuitandoSonidosPracticaDatasetData that holds one
 * QuitandoSonidosPracticaData per question. The injected IDynamicDataProvider does all the lookup
 * and array conversion. The two-argument constructor loads JSON into it, and the one-argument
 * constructor takes it as it is. GetDatasetData reads the dataset number, then maps each
 * question's items by their Description onto named fields, including up to four phoneme slots.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.QuitandoSonidosPractica
{
	public class QuitandoSonidosPracticaDataProvider
	{
		/// <summary>
		/// Holds the JSON source for every GetDatasetData call, whichever constructor was used.
		/// </summary>
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public QuitandoSonidosPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}
		
		/// <summary>
		/// The chained constructor assigns the field first, which is what lets LoadJson be called
		/// on it here.
		/// </summary>
		public QuitandoSonidosPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		/// <summary>
		/// Each call reads the provider again and returns a freshly built object.
		/// </summary>
		public QuitandoSonidosPracticaDatasetData GetDatasetData(int dataset)
		{
			Dictionary<string, object> datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);

			// Convert.ToInt32 turns 5 or "5" into 5 and null into 0, and throws on text that is
			// not a number. The dictionary indexer throws KeyNotFoundException if "Dataset" is
			// absent.
			int datasetType = Convert.ToInt32(datasetJson["Dataset"]);

			var datasetData = new QuitandoSonidosPracticaDatasetData
			    {
			        DatasetNum = datasetType,
			    };

		    // "QuestionInfos" must exist as a key; a null conversion result leaves the dataset
		    // with its number and no question entries.
		    Dictionary<string, object>[] questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["QuestionInfos"]);

			if (questionInfos != null)
			{
			    foreach (Dictionary<string, object> questionInfo in questionInfos)
			    {
			        var questionData = new QuitandoSonidosPracticaData();

			        // A question whose QuestionItems converts to null is skipped and never reaches
			        // Data, while a missing key throws.
			        Dictionary<string, object>[] questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);

			        if (questionItems != null)
			        {
			            foreach (Dictionary<string, object> questionItem in questionItems)
			            {
			                // Must be non-null because ToString is called on it next.
			                object description = questionItem["Description"];

			                // Only exact, case-sensitive matches are copied, and other
			                // descriptions are silently skipped. A later duplicate replaces an
			                // earlier one, and Text that is not a string becomes null. For
			                // example, "Fourth Phoneme" with Text "s" sets FourthPhoneme to "s",
			                // while "fourth phoneme" is ignored.
			                switch (description.ToString())
			                {
			                    case "Skill Name":
			                        questionData.SkillName = questionItem["Text"] as string;
			                        break;
			                    case "Target Phoneme":
			                        questionData.TargetPhoneme = questionItem["Text"] as string;
			                        break;
			                    case "Phoneme Location":
			                        questionData.PhonemeLocation = questionItem["Text"] as string;
			                        break;
			                    case "Initial Word":
			                        questionData.InitialWord = questionItem["Text"] as string;
			                        break;
			                    case "Initial Word Eng":
			                        questionData.InitialWordEng = questionItem["Text"] as string;
			                        break;
			                    case "First Phoneme":
			                        questionData.FirstPhoneme = questionItem["Text"] as string;
			                        break;
			                    case "Second Phoneme":
			                        questionData.SecondPhoneme = questionItem["Text"] as string;
			                        break;
			                    case "Third Phoneme":
			                        questionData.ThirdPhoneme = questionItem["Text"] as string;
			                        break;
			                    case "Fourth Phoneme":
			                        questionData.FourthPhoneme = questionItem["Text"] as string;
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

			            // Appended once per question after its items are processed, keeping the
			            // order of QuestionInfos; fields that no item named keep their initial
			            // values.
			            datasetData.Data.Add(questionData);
			        }
			    }
			}

		    return datasetData;
		}
	}
}
