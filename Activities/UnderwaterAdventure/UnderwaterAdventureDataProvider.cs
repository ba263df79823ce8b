using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.UnderwaterAdventure
{
	/// <summary>
	/// Turns dataset JSON from the dynamic data provider into typed letter-set objects; each call
	/// builds a new object and keeps no cache.
	/// </summary>
	public class UnderwaterAdventureDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;
		
		/// <summary>
		/// Access data through a Dynamic Data Provider.
		/// </summary>
		/// <param name="dynamicDataProvider"></param>
		public UnderwaterAdventureDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}
		
		/// <summary>
		/// Access data from the specified JSON through a Dynamic Data Provider.
		/// </summary>
		/// <param name="json">JSON data to load in</param>
		/// <param name="dynamicDataProvider"></param>
		public UnderwaterAdventureDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
			: this(dynamicDataProvider)
		{
			// The JSON is loaded at construction, so GetDatasetData reads from it with no further
			// load step.
			_dynamicDataProvider.LoadJson(json);
		}

		/// <summary>
		/// Get data for the specified dataset.
		/// </summary>
		/// <param name="dataset">Number of the dataset</param>
		/// <returns><see cref="UnderwaterAdventureDatasetData"/></returns>
		public UnderwaterAdventureDatasetData GetDatasetData(int dataset)
		{
			//Get the data for specified dataset
			var datasetData = _dynamicDataProvider.GetDatasetJson(dataset);

			// Convert.ToInt32 is used because the numeric type in the parsed JSON is not fixed; a
			// missing key or non-numeric value throws.
			var udpd = new UnderwaterAdventureDatasetData
			{
				DatasetNum = System.Convert.ToInt32(datasetData["DatasetNum"]),
				LetterSets = new List<UnderwaterAdventureLetterSetData>()
			};

			//Because the data from Dynamic Data Provider is "unknown", casting is
			//necessary.
			var letterSetsDataList = ((Dictionary<string, object>[]) _dynamicDataProvider
				.ToArrayOfDictionaries(datasetData["LetterSets"]))
				.ToList();
			
			// Letter sets keep their source order; an empty array gives an empty LetterSets list,
			// not null.
			foreach (var data in letterSetsDataList)
			{
				// Every key must be present: a missing one throws, and a non-string value fails
				// the string cast.
				var ulsd = new UnderwaterAdventureLetterSetData
				{
					LetterSetNum = System.Convert.ToInt32(data["LetterSetNum"]),
					TargetLetter = (string) data["TargetLetter"],
					TargetAudio = (string) data["TargetAudio"],
					Distractor1 = (string) data["Distractor1"],
					Distractor2 = (string) data["Distractor2"],
					Distractor3 = (string) data["Distractor3"],
					Distractor4 = (string) data["Distractor4"],
				};
				
				udpd.LetterSets.Add(ulsd);
			}
			
			return udpd;
		}
	}
}
