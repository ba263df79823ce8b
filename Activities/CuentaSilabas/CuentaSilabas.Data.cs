/*
 * Turns the loaded dynamic data for one numbered dataset into a CuentasilabasDatasetData holding
 * its words. The provider is either passed in already filled or filled from JSON by the second
 * constructor. GetDatasetData then reads one dataset object, copies its number and each word's
 * fields, and strips the image extension from every word graphic.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using static System.Convert;

namespace Imagine.Activities.CuentaSilabas
{
	public class CuentasilabasDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public CuentasilabasDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Chains to the first constructor so the provider is stored before LoadJson runs on it;
		/// without the chain the field would still be null here.
		/// </summary>
		public CuentasilabasDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		public CuentasilabasDatasetData GetDatasetData(int dataset)
		{
			// Dataset numbers start at 1, so dataset 1 reads element 0.
			var dataBlob = _dynamicDataProvider.GetDatasetObjects()[dataset - 1];
			var datasetData = new CuentasilabasDatasetData
			{
				DatasetNum = ToInt32(dataBlob["DatasetNum"]),
				Words = new List<CuentasilabasWordData>()
			};

			// Each entry of Words becomes one word record, in the same order as the data.
			var wordCollection = _dynamicDataProvider.ToArrayOfDictionaries(dataBlob["Words"]).ToList();

			CuentasilabasWordData wordData;
			foreach (var evt in wordCollection)
			{
				// Every word keeps five fixed syllable text and audio pairs whatever its length;
				// NumLightButtons is copied as given and not checked against them.
				wordData = new CuentasilabasWordData
				{
					Word = (string)evt["Word"],
					WordGraphic = RemoveEnding((string)evt["WordGraphic"]),
					DifficultyLevel = ToInt32(evt["DifficultyLevel"]),
					NumLightButtons = ToInt32(evt["NumLightButtons"]),
					SyllableText1 = (string)evt["SyllableText1"],
					SyllableAudio1 = (string)evt["SyllableAudio1"],
					SyllableText2 = (string)evt["SyllableText2"],
					SyllableAudio2 = (string)evt["SyllableAudio2"],
					SyllableText3 = (string)evt["SyllableText3"],
					SyllableAudio3 = (string)evt["SyllableAudio3"],
					SyllableText4 = (string)evt["SyllableText4"],
					SyllableAudio4 = (string)evt["SyllableAudio4"],
					SyllableText5 = (string)evt["SyllableText5"],
					SyllableAudio5 = (string)evt["SyllableAudio5"],
				};

				datasetData.Words.Add(wordData);
			}

			return datasetData;
		}

		private string RemoveEnding(string word)
		{
			var removeEnding = word;
			// Only the last four characters are cut, so this assumes ".png" ends the name;
			// "cat.png" becomes "cat".
			if (removeEnding.Contains(".png"))
			{
				removeEnding = removeEnding.Remove(removeEnding.Length - 4);
			}
			return removeEnding;
		}
	}
}
