/*
 * Turns one numbered dataset from the dynamic data store into a ClozePassageDatasetData with a
 * title, a passage and a list of per-item option records, and also supplies a hard-coded sample
 * title and passage. The JSON constructor loads data into the IDynamicDataProvider before any
 * lookup, so GetDatasetData works only once data has been loaded, either there or by the caller.
 * GetPrototypeText is static and reads nothing from the provider.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using System.Linq;

namespace Imagine.Activities.ClozePassage
{
	public class ClozePassageDataProvider
	{
		readonly IDynamicDataProvider _dynamicDataProvider;

		public ClozePassageDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Chains to the first constructor so the field is set before LoadJson is called on it.
		/// </summary>
		public ClozePassageDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
			: this (dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson (json);
		}

		/// <summary>
		/// Looks up the dataset under its number as text, so dataSet 3 reads key "3"; the indexers
		/// below throw if Title, Passage, ItemInfo or any item key is absent.
		/// </summary>
		public ClozePassageDatasetData GetDatasetData (int dataSet)
		{
			var datasetDictionary = _dynamicDataProvider.Get<Dictionary<string, Object>> (dataSet.ToString ());
			// Each ItemInfo entry becomes one options record, in source order. ItemNumber has
			// every "L" removed before parsing, so "L12" gives 12, and a value that is still not
			// an integer makes Int32.Parse throw.
			var itemInfoList = _dynamicDataProvider.ToArrayOfDictionaries (datasetDictionary ["ItemInfo"]).Select (kvpDict => 
				new ClozePassageOptionsData {
					ItemNumber = Int32.Parse (kvpDict ["ItemNumber"].ToString ().Replace("L", "")),
					Target = kvpDict ["Target"].ToString (),
					OptionOrder = kvpDict ["OptionOrder"].ToString (),
					SkillStrategyType = kvpDict ["SkillStrategyType"].ToString (),
					SkillWordType = kvpDict ["SkillWordType"].ToString (),
					SkillGrammaticalIssue = kvpDict ["SkillGrammaticalIssue"].ToString ()
				}).ToList ();

			var cloze = new ClozePassageDatasetData ();
			cloze.Title = datasetDictionary ["Title"].ToString ();
			cloze.Passage = datasetDictionary ["Passage"].ToString ();
			cloze.ItemInfo = itemInfoList;
			return cloze;
		}

		/// <summary>
		/// Returns three strings in fixed order: index 0 the title, index 1 the passage with
		/// underscores marking its blanks, and index 2 a second copy of the story with blanks in
		/// other places and "\n\n" paragraph breaks.
		/// </summary>
		public static List<string> GetPrototypeText ()
		{
			string title = "A Trip to the National Air and Space Museum";
			// Each "_" is a blank, and paragraph breaks here are runs of spaces rather than
			// newlines.
			string passage = "Over the summer, my family went on a trip to Washington, DC. That’s the city where the _ of the United States lives! But we didn’t visit the president’s house like I wanted to. My mom _ me we were going to a museum.        “A museum?” I said. That _ boring.         My mom said that we were going to a special museum. She said it was _ with things that fly. I thought about a museum filled with bugs and birds. That didn’t sound like _ to me. But when we got there, I saw that I was wrong. It wasn’t a _ filled with bugs or _. It was a museum filled with airplanes and rockets! There were a lot of _ things to see at the _. My favorite was the Wright Flyer. The Wright Flyer was the first _ that ever flew in the _. It was big, but it wasn’t as _ as the airplanes people _ in now. It didn’t look the same as new airplanes. The _ were made out of _ and cloth. They looked a little bit like the kite my class made at school last year. I _ visiting the _. It was a lot of fun. I can’t wait to go back!";

			string passageAnswers = "Over the summer, my family went on a trip to Washington, DC. That’s _ city where the president of _ United States lives! But we didn’t visit _ president’s house like I wanted to. _ mom told me we were going _ a museum. \n\n“A museum?” I said. _ sounded boring.  \n\nMy mom said that _ were going to a special museum. _ said it was filled with things _ fly. I thought about a museum _ with bugs and birds. That didn’t _ like fun to me. But when _ got there, I saw that I _ wrong. It wasn’t a museum filled _ bugs or birds. It was a museum _ with airplanes and rock!\n\nThere _ a lot of fun things to _ at the museum. My favorite was _ Wright Flyer. The Wright Flyer was _ first airplane that ever flew in _ air. It was big, but it wasn’t _ big as the airplanes people _ in now. It didn’t look the _ as new airplanes. The wings were _ out of wood and cloth. They _ a little bit like the kite _ class made at school last year.\n\n_ loved visiting the museum. It was _ lot of fun. I can’t wait to go back!\n";

			return new List<string> { title, passage, passageAnswers };
		}
	}
}
