using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using System;

namespace Imagine.Activities.VocabularioDeLecturaPractica
{
	/// <summary>
	/// This class is used to retrieve both static and dynamic data. Its responsibilities are:
	/// - providing static data through properties
	/// - converting dynamic data from received json into POCO objects
	/// </summary>
	public class VocabularioDeLecturaPracticaDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="dynamicDataProvider"></param>
		public VocabularioDeLecturaPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Constructor. Parses incoming json.
		/// </summary>
		/// <param name="json"></param>
		/// <param name="dynamicDataProvider"></param>
		public VocabularioDeLecturaPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
			: this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}


		/// <summary>
		/// Method retrieves dynamic data as json from dynamic data provider and
		/// then converts data to POCO
		/// </summary>
		/// <param name="dataset"></param>
		/// <returns></returns>
		public VocabularioDeLecturaPracticaDatasetData GetDatasetData(int dataset)
		{
			var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
			// The stored number comes from the data's own Dataset field, not from the requested
			// dataset argument.
			var datasetNum = Convert.ToInt32(datasetJson["Dataset"]);
			var datasetData = new VocabularioDeLecturaPracticaDatasetData
			{
				DatasetNum = datasetNum
			};

			var wordInfoArray = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["QuestionInfos"]);

			// With no QuestionInfos the result holds only the dataset number.
			if (wordInfoArray != null)
			{
				foreach (var word in wordInfoArray)
				{
					var wordInfoItem = new VocabularioDeLecturaPracticaWordInfo();
					var graphicListArray = new List<string>();
					// Every word gets a list, so GraphicList is never null even when it has no
					// icons.
					wordInfoItem.GraphicList = graphicListArray;

					var wordInfoPropertyArray = _dynamicDataProvider.ToArrayOfDictionaries(word["QuestionItems"]);

					if (wordInfoPropertyArray != null)
					{
						foreach (var wordProperty in wordInfoPropertyArray)
						{
							// A null Description throws here; descriptions not matched below are
							// ignored.
							object questionType = wordProperty["Description"];
							switch (questionType.ToString())
							{
								case "Skill Name":
									// A non-string Text becomes null rather than failing; for
									// icons that null is still added to the list.
									wordInfoItem.Skill = wordProperty["Text"] as string;
									break;
								case "Target Word":
									wordInfoItem.TargetWord = wordProperty["Text"] as string;
									break;
								case "Definition":
									wordInfoItem.Definition = wordProperty["Text"] as string;
									break;
								case "Target Icon":
									// Pictures are appended in the order their items appear in the
									// data, not by description, so the target icon is first only
									// if the data lists it first.
									wordInfoItem.GraphicList.Add(wordProperty["Text"] as string);
									break;
								case "Distract Icon 1":
									wordInfoItem.GraphicList.Add(wordProperty["Text"] as string);
									break;
								case "Distract Icon 2":
									wordInfoItem.GraphicList.Add(wordProperty["Text"] as string);
									break;
								case "Distract Icon 3":
									wordInfoItem.GraphicList.Add(wordProperty["Text"] as string);
									break;
							}
						}
						// A word is added only when it has QuestionItems, so entries without them
						// are skipped rather than kept empty.
						datasetData.WordInfo.Add(wordInfoItem);
					}
				}
			}

			return datasetData;
		}
	}
}
