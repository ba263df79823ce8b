/*
 * Wraps an IDynamicDataProvider, which can load JSON at construction, and turns one numbered data
 * set into an array of SpellBallData word and letter pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SpellBall
{
	public class SpellBallDataProvider
	{
		public Dictionary<string, Object> ParsedObjects
		{
			get
			{
				return _dynamicDataProvider.ParsedObjects;
			}
		}
		
		private readonly IDynamicDataProvider _dynamicDataProvider;
		public SpellBallDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}
		
		public SpellBallDataProvider(string json, IDynamicDataProvider dynamicDataProvider) :
			this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}
		
		public SpellBallData[] GetWordsForDataSetJson(int dataSetNum)
		{
			// The data set key is the number as an invariant-culture string, so 3 looks up "3".
			var dataSet = _dynamicDataProvider.Get<Dictionary<string, Object>>(dataSetNum.ToString(System.Globalization.CultureInfo.InvariantCulture));
			// Each item under "Words" must hold string "Word" and "Letters" values, or the casts
			// throw.
			return ((Dictionary<string, Object>[]) _dynamicDataProvider.ToArrayOfDictionaries(dataSet["Words"]))
				.Select(x => new SpellBallData {
					Word = (string) x["Word"],
					Letters = (string) x["Letters"]
				}).ToArray();
		}
	}
}
