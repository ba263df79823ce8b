/*
 * Builds the typed data for one Fix It Up dataset from the dynamic data provider's JSON. It
 * converts the numeric fields to int and turns each WordList entry into a FixItUpWord. The JSON
 * constructor loads its text into the provider first, so later lookups read that content.
 */
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
namespace Imagine.Activities.FixItUp
{
	public class FixItUpDataProvider
	{
		readonly IDynamicDataProvider _dynamicDataProvider;
		public FixItUpDataSetData GetDataSetData(int dataset)
		{
			// String fields use "as", so a non-string value becomes null. IsPrefix uses a direct
			// cast, so a non-bool value throws instead.
			var data = _dynamicDataProvider.GetDatasetJson(dataset);
			return new FixItUpDataSetData
			{
				CorrectDotPosition = System.Convert.ToInt32(data["CorrectDotPosition"]),
				DataSetId = System.Convert.ToInt32(data["DataSetId"]),
				DistractionWord = data["DistractionWord"] as string,
				IsPrefix = (bool)data["IsPrefix"],
				Paragraph = data["Paragraph"] as string,
				TargetAffix = data["TargetAffix"] as string,
				WordChopWord = data["WordChopWord"] as string,
				WordList = _dynamicDataProvider.ToArrayOfDictionaries(data["WordList"]).Select(word => new FixItUpWord
				{
					CorrectParagraphPosition = System.Convert.ToInt32(word["CorrectParagraphPosition"]),
					ContextHighlightWord = word["ContextHighlightWord"] as string,
					MainWord = word["MainWord"] as string,
					FullWord = word["FullWord"] as string,
					SpellingCorrection = word["SpellingCorrection"] as string
				}).ToList()
			};
		}
		public FixItUpDataProvider(IDynamicDataProvider dynamicDataProvider) { _dynamicDataProvider = dynamicDataProvider; }
		/// <summary>
		/// Chains to the other constructor before loading, because LoadJson needs the provider
		/// field to be set already.
		/// </summary>
		public FixItUpDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider) { _dynamicDataProvider.LoadJson(json); }
	}
}
