using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.VocabularioComico
{
	///<summary>
	/// Wraps access to the VocabularioComico dynamic data.
	///</summary>
	public class VocabularioComicoDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		///<summary>
		/// Primary constructor that takes a concrete implementation of the dynamic data provider.
		///</summary>
		///<param name="dynamicDataProvider"></param>
		public VocabularioComicoDataProvider (IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		///<summary>
		/// An alternate constructor for use when the JSON has already been loaded.
		///</summary>
		///<param name="json"></param>
		///<param name="dynamicDataProvider"></param>
		public VocabularioComicoDataProvider (string json, IDynamicDataProvider dynamicDataProvider) : this (dynamicDataProvider)
		{
			// The JSON is loaded before any GetDatasetData call can run.
			_dynamicDataProvider.LoadJson (json);
		}

		///<summary>
		/// Request our dataset 
		///</summary>
		///<param name="dataset"></param>
		///<returns></returns>
		 public VocabularioComicoDatasetData GetDatasetData (int dataset) 
		 {
			var item = _dynamicDataProvider.GetDatasetJson (dataset);

			// Convert.ToInt32 accepts a number or numeric string for DatasetNum and returns zero
			// for null.
			var results = new VocabularioComicoDatasetData
							{
								DatasetNum = Convert.ToInt32(item["DatasetNum"]),
								NarratorGender = (string) item["NarratorGender"],
								ComicGraphic = (string) item["ComicGraphic"],
								Panels = new List<VocabularioComicoPanelData>()
							};
			// Panel order in the returned list follows the order of the "Panels" array in the
			// JSON. The cast assumes ToArrayOfDictionaries returns a Dictionary<string, object>[],
			// and an InvalidCastException is thrown otherwise.
			var panels = ((Dictionary<string, object>[]) _dynamicDataProvider.ToArrayOfDictionaries(item["Panels"])).ToList();

			foreach (var panel in panels)
			{
				// Every one of the seven keys must be present in each panel, or the indexer throws
				// KeyNotFoundException. Any value that is not a string throws
				// InvalidCastException, so a whole dataset fails on one malformed panel.
				var p = new VocabularioComicoPanelData
							{
								Text = (string) panel["Text"],
								Audio = (string) panel["Audio"],
								Graphic = (string) panel["Graphic"],
								TargetWord = (string) panel["TargetWord"],
								TargetWordAudio = (string) panel["TargetWordAudio"],
								Sfx = (string) panel["Sfx"],
								ReviewAnimation = (string) panel["ReviewAnimation"]
							};


				results.Panels.Add (p);
			}

			
			return results;
		}
	}
}
