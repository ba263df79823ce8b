/*
 * Reads one dataset from the JSON held by the dynamic data provider and turns it into a typed
 * dataset holding a list of word entries. The constructor that takes JSON loads it at once. With
 * the other constructor, the provider must already hold data before GetDatasetData is called. Word
 * fields are read by fixed key names from each word dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.CombinacionDeSilabasPractica
{
	public class CombinacionDeSilabasPracticaDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public CombinacionDeSilabasPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		public CombinacionDeSilabasPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		public CombinacionDeSilabasPracticaDatasetData GetDatasetData(int dataset)
		{
			var temp = _dynamicDataProvider.GetDatasetObjects();
			// Datasets are numbered from 1, so dataset 1 reads the object at index 0.
			var datasetObject = temp[dataset - 1];

			var datasetData = new CombinacionDeSilabasPracticaDatasetData()
			{
				DatasetNum = System.Convert.ToInt32(datasetObject["DatasetNum"]),
				Words = new List<CombinacionDeSilabasPracticaWordData>(),
			};

			var wordList = _dynamicDataProvider.ToArrayOfDictionaries(datasetObject["Words"]).ToList();

			// Each word dictionary becomes one entry, kept in source order. All four part fields
			// are copied whatever NumOfSyllables says.
			foreach (var word in wordList)
			{
				var wordData = new CombinacionDeSilabasPracticaWordData()
				{
					SkillName = (string)word["SkillName"],
					TargetWord = (string)word["TargetWord"],
					NumOfSyllables = System.Convert.ToInt32(word["NumOfSyllables"]),
					One = (string)word["One"],
					Two = (string)word["Two"],
					Three = (string)word["Three"],
					Four = (string)word["Four"],
				};

				datasetData.Words.Add(wordData);
			}

			return datasetData;
		}
	}
}
