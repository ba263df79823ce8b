using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;

namespace Imagine.Activities
{
	public class MatchItUpDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public MatchItUpDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		public MatchItUpDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
			: this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}


		/// <summary>
		/// Builds the typed data for one dataset; a missing key in the dataset or a word throws,
		/// and the casts assume string values and a dictionary array.
		/// </summary>
		public MatchItUpDatasetData GetDatasetData(int dataset)
		{
			var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);

            var datasetData = new MatchItUpDatasetData
			{
				Grade = Convert.ToInt32(datasetJson["Grade"]),
				Dataset = Convert.ToInt32(datasetJson["Dataset"]),
				Words = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["Words"]).Select(word => new MatchItUpWord
				{
					Word = (string) (word["Word"]),
					WordDefinition = (string) (word["WordDefinition"]),
					WordSkillName = (string) (word["WordSkillName"]),
					WordExamples = _dynamicDataProvider.ToStringList(word["WordExamples"])
				}).ToList()
			};
            
            

            /* This piece of code removes the last word from the dataset if we're dealing with word decoding.
             * On TTS devices this causes problems with the word _______ being used in the example.
             */
		    if (dataset == 1)
				datasetData.Words.RemoveAt(datasetData.Words.Count-1);

		    return datasetData;
		}

	}
}
