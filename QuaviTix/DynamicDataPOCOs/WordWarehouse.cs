/*
 * Holds an activity's datasets in public fields. Each dataset has a number and questions, and
 * every question gives a word number, target text with its definition and two distractor
 * definitions.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {
	public class WordWarehouseActivityData
	{
		public List<WordWarehouseDatasetData> Datasets;
	}
	
	public class WordWarehouseDatasetData
	{
		public int DatasetNumber;
		public List<WordWarehouseQuestionData> Questions;

		/// <summary>
		/// Questions starts empty here, while Datasets in the activity type stays null until
		/// assigned.
		/// </summary>
		public WordWarehouseDatasetData() 
		{
			Questions = new List<WordWarehouseQuestionData>();
		}
	}

	public class WordWarehouseQuestionData
	{
		public int WordNumber;
		public string TargetText;
		public string TargetDefinition;
		public string Distractor1Definition;
		public string Distractor2Definition;
	}
}
