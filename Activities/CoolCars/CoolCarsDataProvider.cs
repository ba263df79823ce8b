/*
 * Builds a CoolCarsDataset for one dataset number from JSON held by the dynamic data provider. Its
 * Questions entry is turned into dictionaries, and each dictionary becomes a CoolCarsQuestion.
 */
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.CoolCars
{
	public class CoolCarsDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public CoolCarsDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Loads the JSON into the provider during construction, so GetDatasetData can read from it
		/// straight away.
		/// </summary>
		public CoolCarsDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
		{
			dynamicDataProvider.LoadJson(json);
		}

		/// <summary>
		/// A dataset from the JSON file
		/// </summary>
		public CoolCarsDataset GetDatasetData(int datasetNumber)
		{
			var dataset = _dynamicDataProvider.GetDatasetJson(datasetNumber);
			// Each field is read with "as string", so a value that isn't a string becomes null
			// instead of throwing.
			var questions =

			  _dynamicDataProvider.ToArrayOfDictionaries(dataset["Questions"]).Select(
				question => new CoolCarsQuestion
				  {
					  TargetWord = question["TargetWord"] as string,
					  Distractor1 = question["Distractor1"] as string,
					  Distractor2 = question["Distractor2"] as string,
					  MediaType = question["MediaType"] as string
				  }).ToList();

			var ds = new CoolCarsDataset
			  {
				  DatasetNumber = datasetNumber,
				  Questions = questions
			  };
			return ds;
		}
	}
}
