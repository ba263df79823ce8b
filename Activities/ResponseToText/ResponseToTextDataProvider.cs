/*
 * Reads one dataset's section from a dynamic data provider and copies its fields into a new
 * ResponseToTextDataPOCOs object, converting numeric fields with Convert.ToInt32 and text fields
 * with Convert.ToString. The JSON constructor loads the source first, so lookups can run right
 * after construction.
 */
using System;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ResponseToText
{
	public class ResponseToTextDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public ResponseToTextDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Chains to the other constructor so _dynamicDataProvider is set before LoadJson is called
		/// on it.
		/// </summary>
		public ResponseToTextDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		public ResponseToTextDataPOCOs GetDatasetData(int dataset)
		{
			var jsonSection = _dynamicDataProvider.GetDatasetJson(dataset);

			// The Dataset value comes from the section's own "Dataset" entry, not from the dataset
			// argument.
			int m_dataset = Convert.ToInt32(jsonSection["Dataset"]);

			var jsonFrames = new ResponseToTextDataPOCOs
			{
				Dataset = m_dataset,
				GradeLevel = Convert.ToInt32(jsonSection["GradeLevel"]),
				Lesson = Convert.ToString(jsonSection["Lesson"]),
				SkillName = Convert.ToString(jsonSection["SkillName"]),
				BookTitle = Convert.ToString(jsonSection["BookTitle"]),
				PassageType = Convert.ToString(jsonSection["PassageType"]),
				PromptText = Convert.ToString(jsonSection["PromptText"]),
				LexileLevel = Convert.ToInt32(jsonSection["LexileLevel"])
			};

			return jsonFrames;
		}

	}
}
