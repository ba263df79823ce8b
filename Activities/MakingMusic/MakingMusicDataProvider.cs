/*
 * Reads activity content from a JSON document held by an injected dynamic data provider, where
 * top-level keys name numbered data sets and each data set holds an "Entries" list. Every lookup
 * goes through GetEntriesForDataSetJson, which fetches the data set by its number and converts its
 * entries to dictionaries. The field getters then read one string key from a single entry. JSON
 * must be loaded into the provider, here or by the caller, before any getter runs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Imagine.Interface.Framework;

namespace Imagine.Activities.MakingMusic
{
	// The data format has DataSets and Entries.	
	public class MakingMusicDataProvider
	{	
		/// <summary>
		/// Holds the parsed JSON that every method reads from.
		/// </summary>
		readonly IDynamicDataProvider _dynamicDataProvider;

		/// <summary>
		/// Uses the provider as given, so it must already hold loaded JSON.
		/// </summary>
		public MakingMusicDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		public MakingMusicDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
		{
			// Loads the JSON into the shared provider so that later lookups read it.
			_dynamicDataProvider.LoadJson(json);
		}

		public Dictionary<string, object>[] GetEntriesForDataSetJson(int dataSetNum)
		{	
			// The data set number becomes its key with invariant culture, so 3 always looks up "3"
			// whatever the locale.
			var dataSet = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));
			// A data set without an "Entries" key throws KeyNotFoundException from the dictionary
			// indexer.
			return _dynamicDataProvider.ToArrayOfDictionaries(dataSet["Entries"]);	
		}

		public Dictionary<string, object> GetEntryForDataSetJson(int dataSetNum, int entryNum)
		{
			// Entries are rebuilt from the provider on each call, because nothing is cached.
			var entries = GetEntriesForDataSetJson(dataSetNum);
			// The index is not checked, so an entryNum outside 0 to Count-1 throws
			// IndexOutOfRangeException.
			var entry = entries[entryNum];
			return entry;
		}
		
		public int GetDataSetsCount()
		{
			// Counts every top-level key, and expects ParsedObjects to be a Dictionary of string
			// to object, otherwise the cast throws.
			return ((Dictionary<string, object>)_dynamicDataProvider.ParsedObjects).Keys.Count;
		}

		public int GetEntryCountForDataSet(int dataSetNum)
		{
			var entries = GetEntriesForDataSetJson(dataSetNum);
			return entries.Count();
		}

		public string GetTarget(int dataSetNum, int entryNum)
		{
			var dataSet = GetEntryForDataSetJson(dataSetNum, entryNum);
			// A missing key throws KeyNotFoundException, and a non-string value throws
			// InvalidCastException, as in each getter below.
			return (string)dataSet["Target"];
		}

		public string GetTargetLetterToDisplay(int dataSetNum, int entryNum)
		{
			var dataSet = GetEntryForDataSetJson(dataSetNum, entryNum);
			return (string)dataSet["TargetLetterToDisplay"];
		}

		public string GetTargetSound(int dataSetNum, int entryNum)
		{
			var dataSet = GetEntryForDataSetJson(dataSetNum, entryNum);
			return (string)dataSet["TargetSound"];
		}

		public string GetDistractor1Sound(int dataSetNum, int entryNum)
		{
			var dataSet = GetEntryForDataSetJson(dataSetNum, entryNum);
			return (string)dataSet["Distractor1Sound"];
		}

		public string GetDistractor1IconFilename(int dataSetNum, int entryNum)
		{
			var dataSet = GetEntryForDataSetJson(dataSetNum, entryNum);
			return (string)dataSet["Distractor1IconFilename"];
		}

		public string GetDistractor2Sound(int dataSetNum, int entryNum)
		{
			var dataSet = GetEntryForDataSetJson(dataSetNum, entryNum);
			return (string)dataSet["Distractor2Sound"];
		}

		public string GetDistractor2IconFilename(int dataSetNum, int entryNum)
		{
			var dataSet = GetEntryForDataSetJson(dataSetNum, entryNum);
			return (string)dataSet["Distractor2IconFilename"];
		}

		public string GetExampleIconFilename(int dataSetNum, int entryNum)
		{
			var dataSet = GetEntryForDataSetJson(dataSetNum, entryNum);
			return (string)dataSet["ExampleIconFilename"];
		}

		public string GetExampleForBubble(int dataSetNum, int entryNum)
		{
			var dataSet = GetEntryForDataSetJson(dataSetNum, entryNum);
			return (string)dataSet["ExampleForBubble"];
		}

		public string GetChantName(int dataSetNum, int entryNum)
		{
			var dataSet = GetEntryForDataSetJson(dataSetNum, entryNum);
			return (string)dataSet["ChantName"];
		}
	}
}
