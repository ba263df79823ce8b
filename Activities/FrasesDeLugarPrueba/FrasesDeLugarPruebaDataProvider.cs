/*
 * Builds the data for one numbered dataset of an activity where target items are matched to
 * hotspots: each target has one correct hotspot, and the set has extra distractor hotspots.
 * GetDatasetData reads this from JSON held by the injected IDynamicDataProvider, which the JSON
 * constructor fills before any lookup. GetScratchDatasetData returns a fixed in-code set of the
 * same shape and needs no JSON. GetBackgroundObjects and SpecialCase are lookups on the dataset
 * number alone and share no state with the other methods.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.FrasesDeLugarPrueba
{
	public class FrasesDeLugarPruebaDataProvider
	{
		/// <summary>
		/// The only state the class keeps; only GetDatasetData reads from it.
		/// </summary>
		private readonly IDynamicDataProvider _dynamicDataProvider;

		/// <summary>
		/// Leaves the provider as given, so GetDatasetData reads whatever JSON the provider already
		/// holds.
		/// </summary>
		public FrasesDeLugarPruebaDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Chains to the other constructor first so the field is set before LoadJson runs, making
		/// GetDatasetData usable right away on the new instance.
		/// </summary>
		public FrasesDeLugarPruebaDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
			: this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		/// <summary>
		/// Ignores the provider and returns the same four targets and four distractor hotspots for
		/// any argument; only DatasetNum echoes the argument, every PlacedGraphic is "glue", and
		/// HotspotZCoord is never set.
		/// </summary>
		public FrasesDeLugarPruebaDatasetData GetScratchDatasetData(int dataset)
		{
			var datasetData = new FrasesDeLugarPruebaDatasetData
			{
				DatasetNum = dataset,
				TargetItems = new List<FrasesDeLugarPruebaTargetData>(),
				DistractorHotspots = new List<FrasesDeLugarPruebaHotspotData>()
			};

			// Reusing the hotspotData and targetData variables for each new object is harmless
			// because each earlier object is already held by the list it was added to.
			var hotspotData = new FrasesDeLugarPruebaHotspotData
			{
				HotspotAudio = "FDLA_end_1",
				HotspotGraphic = "highlight",
				HotspotXCoord = 0,
				HotspotYCoord = 0,
			};

			var targetData = new FrasesDeLugarPruebaTargetData
			{
				SkillName = "FDLP_glue",
				TargetGraphic = "glue",
				PlacedGraphic = "glue",
				TimeOutAudio = "FDLA_stem_1",
				IncorrectLocationAudio = "FDLA_stem_11",
				IncorrectItemAudio = "FDLA_incorrect_1",
				ForceCorrectItemAudio = "FDLA_correct_1",
				CorrectHotspot = new List<FrasesDeLugarPruebaHotspotData>()
			};
			targetData.CorrectHotspot.Add(hotspotData);

			datasetData.TargetItems.Add(targetData);

			hotspotData = new FrasesDeLugarPruebaHotspotData
			{
				HotspotAudio = "FDLA_end_2",
				HotspotGraphic = "highlight",
				HotspotXCoord = 505,
				HotspotYCoord = 485,
			};

			targetData = new FrasesDeLugarPruebaTargetData
			{
				SkillName = "FDLP_crayon",
				TargetGraphic = "crayon",
				PlacedGraphic = "glue",
				TimeOutAudio = "FDLA_stem_2",
				IncorrectLocationAudio = "FDLA_stem_12",
				IncorrectItemAudio = "FDLA_incorrect_2",
				ForceCorrectItemAudio = "FDLA_correct_2",
				CorrectHotspot = new List<FrasesDeLugarPruebaHotspotData>()
			};
			targetData.CorrectHotspot.Add(hotspotData);

			datasetData.TargetItems.Add(targetData);

			hotspotData = new FrasesDeLugarPruebaHotspotData
			{
				HotspotAudio = "FDLA_end_3",
				HotspotGraphic = "highlight",
				HotspotXCoord = 415,
				HotspotYCoord = 525,
			};

			targetData = new FrasesDeLugarPruebaTargetData
			{
				SkillName = "FDLP_painting",
				TargetGraphic = "painting",
				PlacedGraphic = "glue",
				TimeOutAudio = "FDLA_stem_3",
				IncorrectLocationAudio = "FDLA_stem_13",
				IncorrectItemAudio = "FDLA_incorrect_3",
				ForceCorrectItemAudio = "FDLA_correct_3",
				CorrectHotspot = new List<FrasesDeLugarPruebaHotspotData>()
			};
			targetData.CorrectHotspot.Add(hotspotData);

			datasetData.TargetItems.Add(targetData);

			hotspotData = new FrasesDeLugarPruebaHotspotData
			{
				HotspotAudio = "FDLA_end_4",
				HotspotGraphic = "highlight",
				HotspotXCoord = -50,
				HotspotYCoord = 475,
			};

			targetData = new FrasesDeLugarPruebaTargetData
			{
				SkillName = "FDLP_pen",
				TargetGraphic = "pen",
				PlacedGraphic = "glue",
				TimeOutAudio = "FDLA_stem_4",
				IncorrectLocationAudio = "FDLA_stem_14",
				IncorrectItemAudio = "FDLA_incorrect_4",
				ForceCorrectItemAudio = "FDLA_correct_4",
				CorrectHotspot = new List<FrasesDeLugarPruebaHotspotData>()
			};
			targetData.CorrectHotspot.Add(hotspotData);

			datasetData.TargetItems.Add(targetData);

			// These four hotspots belong to no target and go only into DistractorHotspots.
			hotspotData = new FrasesDeLugarPruebaHotspotData
				{
					HotspotAudio = "FDLA_end_5",
					HotspotGraphic = "highlight",
					HotspotXCoord = 225,
					HotspotYCoord = 510,
				};
			datasetData.DistractorHotspots.Add(hotspotData);

			hotspotData = new FrasesDeLugarPruebaHotspotData
				{
					HotspotAudio = "FDLA_end_6",
					HotspotGraphic = "highlight",
					HotspotXCoord = 500,
					HotspotYCoord = 395,
				};
			datasetData.DistractorHotspots.Add(hotspotData);

			hotspotData = new FrasesDeLugarPruebaHotspotData
				{
						HotspotAudio = "FDLA_end_7",
						HotspotGraphic = "highlight",
						HotspotXCoord = 575,
						HotspotYCoord = 445,
				};
			datasetData.DistractorHotspots.Add(hotspotData);

			hotspotData = new FrasesDeLugarPruebaHotspotData
				{
					HotspotAudio = "FDLA_end_8",
					HotspotGraphic = "highlight",
					HotspotXCoord = 45,
					HotspotYCoord = 535,
				};
			datasetData.DistractorHotspots.Add(hotspotData);

			return datasetData;
		}

		/// <summary>
		/// DatasetNum is taken from the JSON's "Dataset" field, not from the argument.
		/// </summary>
		public FrasesDeLugarPruebaDatasetData GetDatasetData(int dataset)
		{
			var json = _dynamicDataProvider.GetDatasetJson(dataset);
			var datasetNum = Convert.ToInt32(json["Dataset"]);

			var datasetData = new FrasesDeLugarPruebaDatasetData
			{
				DatasetNum = datasetNum,
				TargetItems = new List<FrasesDeLugarPruebaTargetData>(),
				DistractorHotspots = new List<FrasesDeLugarPruebaHotspotData>()
			};

			// A null QuestionInfos or QuestionItems result is skipped, leaving the lists empty
			// instead of failing.
			var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(json["QuestionInfos"]);

			if (questionInfos != null) foreach (var questionInfo in questionInfos)
				{
					// Each question starts with a new target and hotspot, so values never carry
					// over between questions; items whose Description matches no case are ignored.
					var targetItemData = new FrasesDeLugarPruebaTargetData();
					var correctHotspotData = new FrasesDeLugarPruebaHotspotData();

					var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);

					if (questionItems != null) foreach (var questionItem in questionItems)
						{
							var desc = questionItem["Description"];
							switch (desc.ToString())
							{
								case "Skill Name":
									// The "as string" cast yields null instead of throwing when
									// Text is not a string.
									targetItemData.SkillName = questionItem["Text"] as string;
									break;
								case "Hotspot Graphic":
									correctHotspotData.HotspotGraphic = questionItem["Text"] as string;
									break;
								case "Hotspot Location Audio":
									correctHotspotData.HotspotAudio = questionItem["Text"] as string;
									break;
								case "Hotspot X Coord":
									// Convert.ToInt32 turns a null Text into 0 and throws
									// FormatException on non-numeric text.
									correctHotspotData.HotspotXCoord = Convert.ToInt32(questionItem["Text"]);
									break;
								case "Hotspot Y Coord":
									correctHotspotData.HotspotYCoord = Convert.ToInt32(questionItem["Text"]);
									break;
								case "Hotspot Z Coord":
									correctHotspotData.HotspotZCoord = Convert.ToInt32(questionItem["Text"]);

									// A question with fewer than six items is treated as
									// hotspot-only, so its hotspot becomes a distractor once the Z
									// value is read; for example, five items (graphic, audio, X,
									// Y, Z) give one distractor and no target. Items after Z still
									// update the same object because the list holds a reference.
									if (questionItems.Length < 6)
										datasetData.DistractorHotspots.Add(correctHotspotData);
									break;
								case "Target Graphic":
									targetItemData.TargetGraphic = questionItem["Text"] as string;
									break;
								case "Placed Graphic":
									targetItemData.PlacedGraphic = questionItem["Text"] as string;
									break;
								case "Time Out Audio":
									targetItemData.TimeOutAudio = questionItem["Text"] as string;
									break;
								case "Incorrect Location Audio":
									targetItemData.IncorrectLocationAudio = questionItem["Text"] as string;
									break;
								case "Incorrect Item Audio":
									targetItemData.IncorrectItemAudio = questionItem["Text"] as string;
									break;
								// This case is what commits the target: a question without it adds
								// no target, and one that has it twice adds the same target twice.
								// The hotspot is attached even if no coordinates were read, so
								// those keep their default values. Fields read after this item
								// still reach the added objects.
								case "Force Correct Item Audio":
									targetItemData.ForceCorrectItemAudio = questionItem["Text"] as string;

									targetItemData.CorrectHotspot = new List<FrasesDeLugarPruebaHotspotData>();
									targetItemData.CorrectHotspot.Add(correctHotspotData);

									datasetData.TargetItems.Add(targetItemData);
									break;
							}
						}
				}

			return datasetData;
		}

		/// <summary>
		/// Maps sprite names to an integer for datasets 1 to 8; any other number returns an empty
		/// dictionary. Each "_back" or "_backlegs" entry has a number one below its matching front
		/// sprite, e.g. fdl3_ds6_box is 3 and fdl3_ds6_box_back is 2. Keys within a case must stay
		/// distinct, since Dictionary.Add throws on a duplicate.
		/// </summary>
		public Dictionary<string, int> GetBackgroundObjects(int dataset)
		{
			var list = new Dictionary<string, int>();

			switch (dataset)
			{
				case 1:
					list.Add("fdl3_ds1_camera", 1);
					list.Add("fdl3_ds1_chair", 1);
					list.Add("fdl3_ds1_chair_backlegs", 0);
					list.Add("fdl3_ds1_table", 1);
					list.Add("fdl3_ds1_table_backlegs", 0);
					break;
				case 2:
					list.Add("fdl3_ds2_backpack", 2);
					list.Add("fdl3_ds2_chair", 1);
					list.Add("fdl3_ds2_chair_backlegs", 0);
					list.Add("fdl3_ds2_table", 1);
					list.Add("fdl3_ds2_table_backlegs", 0);
					list.Add("fdl3_ds2_teacher", 1);
					break;
				case 3:
					list.Add("fdl3_ds3_boxes", 1);
					list.Add("fdl3_ds3_computer", 2);
					list.Add("fdl3_ds3_table", 1);
					list.Add("fdl3_ds3_table_backlegs", 0);
					list.Add("fdl3_ds3_teacher", 1);
					list.Add("fdl3_ds3_plant", 1);
					break;
				case 4:
					list.Add("fdl3_ds4_box", 1);
					list.Add("fdl3_ds4_chair1", 1);
					list.Add("fdl3_ds4_chair1_backlegs", 0);
					list.Add("fdl3_ds4_chair2", 1);
					list.Add("fdl3_ds4_chair2_backlegs", 0);
					list.Add("fdl3_ds4_computer", 2);
					list.Add("fdl3_ds4_table", 1);
					list.Add("fdl3_ds4_table_backlegs", 0);
					break;
				case 5:
					list.Add("fdl3_ds5_backpack", 1);
					list.Add("fdl3_ds5_backpack_back", 0);
					list.Add("fdl3_ds5_box", 1);
					list.Add("fdl3_ds5_box_back", 0);
					list.Add("fdl3_ds5_chair", 1);
					list.Add("fdl3_ds5_chair_backlegs", 0);
					list.Add("fdl3_ds5_table", 1);
					list.Add("fdl3_ds5_table_backlegs", 0);
					list.Add("fdl3_ds5_teacher", 0);
					break;
				case 6:
					list.Add("fdl3_ds6_backpack", 1);
					list.Add("fdl3_ds6_backpack_back", 0);
					list.Add("fdl3_ds6_box", 3);
					list.Add("fdl3_ds6_box_back", 2);
					list.Add("fdl3_ds6_chair", 1);
					list.Add("fdl3_ds6_chair_backlegs", 0);
					list.Add("fdl3_ds6_table", 1);
					list.Add("fdl3_ds6_table_backlegs", 0);
					list.Add("fdl3_ds6_teacher", 1);
					list.Add("fdl3_ds6_computer", 2);
					break;
				case 7:
					list.Add("fdl3_ds7_cup", 2);
					list.Add("fdl3_ds7_chair", 1);
					list.Add("fdl3_ds7_chair_backlegs", 0);
					list.Add("fdl3_ds7_table", 1);
					list.Add("fdl3_ds7_table_backlegs", 0);
					list.Add("fdl3_ds7_teacher", 1);
					list.Add("fdl3_ds7_computer", 2);
					list.Add("fdl3_ds7_greenbook", 1);
					list.Add("fdl3_ds7_redbook", 1);
					list.Add("fdl3_ds7_plant", 1);
					break;
				case 8:
					list.Add("fdl3_ds8_backpack", 3);
					list.Add("fdl3_ds8_backpack_back", 2);
					list.Add("fdl3_ds8_box", 1);
					list.Add("fdl3_ds8_box_back", 0);
					list.Add("fdl3_ds8_chair", 1);
					list.Add("fdl3_ds8_chair_backlegs", 0);
					list.Add("fdl3_ds8_table", 1);
					list.Add("fdl3_ds8_table_backlegs", 0);
					list.Add("fdl3_ds8_tinybox", 0);
					list.Add("fdl3_ds8_computer", 2);
					break;
			}

			return list;
		}

		/// <summary>
		/// Returns true only for item 3 in datasets 2, 4, 5, 6 and 8, and for item 0 in dataset 7.
		/// For example, (7, 3) enters the itemNum == 3 branch, matches no case, skips the else-if
		/// and returns false.
		/// </summary>
		public bool SpecialCase(int dataset, int itemNum)
		{
			if (itemNum == 3)
			{
				switch (dataset)
				{
					case 2:
					case 4:
					case 5:
					case 6:
					case 8:
						return true;
				}
			}
			else if (dataset == 7 && itemNum == 0)
				return true;

			return false;
		}
	}
}
