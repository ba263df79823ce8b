/*
 * Maps a numeric data index to the asset names for one screen of the WordSurvivor activity. There
 * are three lookups: a pair of trail map graphics, a set of three background layers, and the
 * tappable reward hot spots, each with its sounds and animations. The same index is meant to be
 * passed to all three, and each one switches on it independently. Indices 1–22 are the distinct
 * scenes. Indices 23–39 and 41–45 reuse earlier scenes, 40 and 46 are the finish screen, and
 * anything else falls to a default. Every call builds and returns new lists, never null, so
 * callers may change what they receive without affecting later calls.
 */
namespace Imagine.Activities.WordSurvivor
{
	using System.Collections.Generic;
	using QuaviTix;

	/// <summary>
	/// Stateless lookup tables. Nothing is cached between calls, so each call rebuilds its lists
	/// and hot spot objects from scratch.
	/// </summary>
	public static class WordSurvivorData
	{
		/// <summary>
		/// Used only as the modulus in GetBackgroundGraphics. It folds indices 23–39 back onto 1–17
		/// and indices 41–45 onto 13–17. GetBackgroundGraphics yields 22 numbered background sets
		/// plus the the_end set.
		/// </summary>
		public const int UniqueImageTotal = 23;

		/// <summary>
		/// Returns exactly two map graphic names for the index: the segment the trail starts from
		/// and the one it leads to. For scenes 1–22, the second name of case n is the first name of
		/// case n+1, so consecutive indices chain into a continuous path.
		/// </summary>
		public static List<string> GetTrailGraphics (int dataIndex)
		{
			// Cases 24–39 repeat cases 2–17 (index minus 22), and cases 41–45 repeat 13–17 (index
			// minus 28). Cases 18–22 appear only once. For example, 30 takes the case 8 pair
			// Lion_8 to Maze_9.
			switch (dataIndex)
			{
				case 1:
					// Index 1 is the only case that starts from the RW_Map_Start_1 graphic; index
					// 23 leads back to Trolls_2 instead.
					return new List<string> { "RW_Map_Start_1", "RW_Map_Trolls_2" };
				case 2:
				// Start of the second pass, where each index is 22 above the first-pass scene it
				// repeats: 24 gives the same pair as 2.
				case 24:
					return new List<string> { "RW_Map_Trolls_2", "RW_Map_Dragon_3" };
				case 3:
				case 25:
					return new List<string> { "RW_Map_Dragon_3", "RW_Map_Giant_4" };
				case 4:
				case 26:
					return new List<string> { "RW_Map_Giant_4", "RW_Map_Crystals_5" };
				case 5:
				case 27:
					return new List<string> { "RW_Map_Crystals_5", "RW_Map_Rock_Monster_6" };
				case 6:
				case 28:
					return new List<string> { "RW_Map_Rock_Monster_6", "RW_Map_Bridge_7" };
				case 7:
				case 29:
					return new List<string> { "RW_Map_Bridge_7", "RW_Map_Lion_8" };
				case 8:
				case 30:
					return new List<string> { "RW_Map_Lion_8", "RW_Map_Maze_9" };
				case 9:
				case 31:
					return new List<string> { "RW_Map_Maze_9", "RW_Map_Fire_10" };
				case 10:
				case 32:
					return new List<string> { "RW_Map_Fire_10", "RW_Map_Mummy_11" };
				case 11:
				case 33:
					return new List<string> { "RW_Map_Mummy_11", "RW_Map_Waterfall_12" };
				case 12:
				case 34:
					return new List<string> { "RW_Map_Waterfall_12", "RW_Map_Monkey_13" };
				case 13:
				case 35:
				// Start of the third pass, where each index is 28 above the first-pass scene: 41
				// gives the same pair as 13.
				case 41:
					return new List<string> { "RW_Map_Monkey_13", "RW_Map_Bug_14" };
				case 14:
				case 36:
				case 42:
					return new List<string> { "RW_Map_Bug_14", "RW_Map_Tree_15" };
				case 15:
				case 37:
				case 43:
					return new List<string> { "RW_Map_Tree_15", "RW_Map_Tar_Pit_16" };
				case 16:
				case 38:
				case 44:
					return new List<string> { "RW_Map_Tar_Pit_16", "RW_Map_Trap_17" };
				case 17:
				case 39:
				case 45:
					return new List<string> { "RW_Map_Trap_17", "RW_Map_Sea_Serpent_18" };
				case 18:
					// Scenes 18–22 have no repeat indices. The second pass ends at 39 (scene 17)
					// and goes straight to the finish case at 40.
					return new List<string> { "RW_Map_Sea_Serpent_18", "RW_Map_Vulture_19" };
				case 19:
					return new List<string> { "RW_Map_Vulture_19", "RW_Map_Dinosaurs_20" };
				case 20:
					return new List<string> { "RW_Map_Dinosaurs_20", "RW_Map_Thorns_21" };
				case 21:
					return new List<string> { "RW_Map_Thorns_21", "RW_Map_Plane_22" };
				case 22:
					return new List<string> { "RW_Map_Plane_22", "RW_Map_Bigfoot_23" };
				case 23:
					// Index 23 runs from Bigfoot_23 to Trolls_2, the same start as index 2. Its
					// background and hot spots, however, come from scene 1 (see the other two
					// methods).
					return new List<string> { "RW_Map_Bigfoot_23", "RW_Map_Trolls_2" };
				case 40:
				case 46:
					// The finish pair for 40 and 46 begins at Sea_Serpent_18, which is where cases
					// 17, 39 and 45 end, so each pass joins onto the finish.
					return new List<string> { "RW_Map_Sea_Serpent_18", "RW_Map_Finish_24" };
				default:
					// Any index not listed, including 0, negatives and 47 and above, gets a
					// Start_1 to Finish_24 pair rather than an empty list. The other two methods
					// return empty lists in that case.
					return new List<string> { "RW_Map_Start_1", "RW_Map_Finish_24" };
			}
		}

		/// <summary>
		/// Returns three names in a fixed order: background, overlay, then reward backdrop. Callers
		/// that index into the list depend on that order. The numeric suffix comes from the index
		/// directly or from a fold with UniqueImageTotal.
		/// </summary>
		public static List<string> GetBackgroundGraphics (int dataIndex)
		{
			switch (dataIndex)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
					// For 1–22 the index is appended as-is, so 7 yields RW_Background_7,
					// RW_Background_overlay_7 and RW_reward_backdrop_7.
					return new List<string>
					{
						"RW_Background_" + dataIndex,
						"RW_Background_overlay_" + dataIndex,
						"RW_reward_backdrop_" + dataIndex
						};
				case 23:
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
				case 33:
				case 34:
				case 35:
				case 36:
				case 37:
				case 38:
				case 39:
					// The modulus brings 23–39 down to 0–16; the next step shifts that to 1–17.
					// Example: 30 % 23 = 7, and 7 + 1 = 8, which matches scene 8, the same scene
					// GetTrailGraphics and GetRewardHotSpots use for 30.
					int imageIndex = dataIndex % UniqueImageTotal;
					// Without the +1, index 23 would produce suffix 0, which no first-pass case
					// uses. With it, 23 maps to background 1, and 39 (39 % 23 = 16) maps to 17.
					imageIndex += 1;
					return new List<string>
					{
						"RW_Background_" + imageIndex,
						"RW_Background_overlay_" + imageIndex,
						"RW_reward_backdrop_" + imageIndex
						};
				case 41:
				case 42:
				case 43:
				case 44:
				case 45:
					// imageIndex is declared in the 23–39 section but in scope across the whole
					// switch block, so this section only assigns it. % binds before -, giving
					// (dataIndex % 23) - 5: for 41 that is 18 - 5 = 13, and for 45 it is 22 - 5 =
					// 17, matching the scenes the other methods use.
					imageIndex = dataIndex % UniqueImageTotal - 5;
					return new List<string>
					{
						"RW_Background_" + imageIndex,
						"RW_Background_overlay_" + imageIndex,
						"RW_reward_backdrop_" + imageIndex
						};
				case 40:
				case 46:
					// The two finish indices use fixed the_end names instead of a number, in the
					// same three-name order.
					return new List<string> { "RW_Background_the_end", "RW_Background_overlay_the_end", "RW_reward_backdrop_the_end" };
				default:
					// Unlisted indices, including 0 and 47 and above, get an empty list here
					// rather than a fallback set, unlike GetTrailGraphics.
					return new List<string> ();
			}
		}

		/// <summary>
		/// Builds the tappable spots for one scene. Each spot has a name, a Point location, an
		/// optional ZIndex and an ordered list of rewards. Rewards are AudioRewardData (a sound
		/// name) or AnimationRewardData (an animation name plus position). Scenes have between two
		/// and five spots. The same index grouping applies as in GetTrailGraphics, except that 23
		/// shares scene 1.
		/// </summary>
		public static List<RewardHotSpotInfo> GetRewardHotSpots (int dataIndex)
		{
			// Groupings: 1 and 23, then n with n+22 for n 2–17, n with n+28 for n 13–17, 18–22
			// alone, and 40 with 46 as the finish. Example: 43 falls into the case 15 group.
			switch (dataIndex)
			{
				case 1:
				case 23:
					// dataList is declared once here and reused by every later section, because a
					// switch block forms a single declaration scope.
					var dataList = new List<RewardHotSpotInfo> ();
					// Rewards are stored in the order listed: here a sound, then an animation.
					// Every AnimationRewardData in this file uses RewardLocation (212, 17), while
					// the hot spot positions vary.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward1_dragon",
						HotSpotLocation = new Point (426, 49),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene1_Dragon_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene1_dragon", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward1_tree",
						HotSpotLocation = new Point (364, 145),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene1_Tree_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene1_tree", RewardLocation = new Point (212, 17) }
						},
						});
					// A spot may carry only a sound reward with no animation; the trolls spot here
					// has just one AudioRewardData.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward1_trolls",
						HotSpotLocation = new Point (284, 289),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene1_Troll_sfx" } }
						});
					// Each case returns its own newly built list, so no RewardHotSpotInfo instance
					// is shared between calls or scenes.
					return dataList;
				case 2:
				case 24:
					// This is assignment, not declaration, because dataList already belongs to the
					// shared switch scope. Adding var here would not compile.
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward2_boy",
						HotSpotLocation = new Point (445, 391),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene2_Girl2_sfx" } }
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward2_dragon",
						HotSpotLocation = new Point (212, 124),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene2_DragonFire_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene2_dragonfire", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward2_giant",
						HotSpotLocation = new Point (255, 59),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene2_GiantSniff_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene2_giantsniff", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward2_girl",
						HotSpotLocation = new Point (335, 394),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene2_Girl1_sfx" } }
						});
					return dataList;
				case 3:
				case 25:
					dataList = new List<RewardHotSpotInfo> ();
					// ZIndex is set only in scenes 3, 6, 9, 11, 12 and 19. Spots elsewhere keep
					// whatever value RewardHotSpotInfo gives by default.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward3_crystals",
						HotSpotLocation = new Point (354, 70),
						ZIndex = 3,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene3_CrystalPalace_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene3_crystalpalace", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward3_giant",
						HotSpotLocation = new Point (251, 194),
						ZIndex = 2,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene3_GiantSnore_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene3_giantsnore", RewardLocation = new Point (212, 17) }
						},
						});
					// This spot shares ZIndex 2 with the giant above, so ZIndex values need not be
					// unique within a scene.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward3_boy",
						HotSpotLocation = new Point (512, 158),
						ZIndex = 2,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene3_BoyShush_sfx" } }
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward3_tree",
						HotSpotLocation = new Point (212, 19),
						ZIndex = 1,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene3_TreeCreature_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene3_treecreature", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				case 4:
				case 26:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward4_boy",
						HotSpotLocation = new Point (260, 385),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene4_Boy_sfx" } }
						});
					// This hot spot sits at (212, 17), the same point as its animation's
					// RewardLocation.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward4_crystals",
						HotSpotLocation = new Point (212, 17),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene4_CrystalPalace_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene4_crystalpalace", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward4_rope",
						HotSpotLocation = new Point (330, 335),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ 
								RewardName = "Scene4_RopeTension_sfx"
							}
						}
					});
					return dataList;
				case 5:
				case 27:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward5_girl",
						HotSpotLocation = new Point (422, 375),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene5_Girl_sfx" } }
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward5_rock_monster",
						HotSpotLocation = new Point (334, 21),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene5_RockMonster_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene5_rockmonster", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward5_rocks",
						HotSpotLocation = new Point (212, 17),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene5_RumblingRocks_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene5_rumblingrocks", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				case 6:
				case 28:
					dataList = new List<RewardHotSpotInfo> ();
					// Scene 6 lists its spots with ZIndex 4, 3, 1, 2, so list order and ZIndex
					// order differ here.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward6_bird",
						HotSpotLocation = new Point (212, 210),
						ZIndex = 4,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene6_BirdFlyby_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene6_birdflyby", RewardLocation = new Point (212, 17) }
						},
						});
					// The boy spot and the girl spot below both play Scene6_BoyGirl_sfx, so a
					// sound name may repeat across spots in a scene.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward6_boy",
						HotSpotLocation = new Point (286, 283),
						ZIndex = 3,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene6_BoyGirl_sfx" } }
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward6_bridge",
						HotSpotLocation = new Point (236, 17),
						ZIndex = 1,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene6_BridgeCreaking_sfx" }
						},
						});
					// Same sound as the boy spot above, with a different location and ZIndex.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward6_girl",
						HotSpotLocation = new Point (316, 123),
						ZIndex = 2,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene6_BoyGirl_sfx" } }
						});
					return dataList;
				case 7:
				case 29:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward7_boy_and_girl",
						HotSpotLocation = new Point (212, 159),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene7_BoyGirl_sfx" } }
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward7_jungle_eyes",
						HotSpotLocation = new Point (212, 17),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene7_JungleEyes_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene7_jungleeyes", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward7_lion_claws",
						HotSpotLocation = new Point (297, 244),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene7_LionClaws_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene7_lionclaws", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward7_lion_roar",
						HotSpotLocation = new Point (356, 98),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene7_LionRoar_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene7_lionroar", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				case 8:
				case 30:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward8_boy",
						HotSpotLocation = new Point (332, 235),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene8_Boy_sfx" } }
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward8_hook",
						HotSpotLocation = new Point (433, 202),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene8_GrapplingHook_sfx" }
						},
						});
					// At (212, 500) this has the largest y of any hot spot location in the file.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward8_snake",
						HotSpotLocation = new Point (212, 500),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene8_SnakeHiss_sfx" }
						},
						});
					return dataList;
				case 9:
				case 31:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward9_boy",
						HotSpotLocation = new Point (327, 442),
						ZIndex = 3,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene9_Boy_sfx" } }
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward9_fire_monster",
						HotSpotLocation = new Point (212, 17),
						ZIndex = 2,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene9_FireDemon_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene9_firedemon", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward9_river",
						HotSpotLocation = new Point (212, 372),
						ZIndex = 1,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene9_KidsSwimming_sfx" }
						},
						});
					return dataList;
				case 10:
				case 32:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward10_boy",
						HotSpotLocation = new Point (334, 18),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene10_Boy_sfx" } }
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward10_coffin",
						HotSpotLocation = new Point (278, 208),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene10_SarcophagusCreak_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene10_sarcophaguscreak", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward10_mummy_eyes",
						HotSpotLocation = new Point (294, 195),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene10_MummyEyes_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene10_mummyeyes", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward10_mummygroan",
						HotSpotLocation = new Point (261, 347),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene10_MummyGroan_sfx" }
						},
						});
					return dataList;
				case 11:
				case 33:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward11_boy_swinging",
						HotSpotLocation = new Point (353, 17),
						ZIndex = 4,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene11_Boy_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene11_boy", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward11_girl",
						HotSpotLocation = new Point (491, 273),
						ZIndex = 3,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene11_Girl_sfx" } }
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward11_monkeys",
						HotSpotLocation = new Point (212, 109),
						ZIndex = 2,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene11_LaughingMonkey_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward11_waterfall",
						HotSpotLocation = new Point (302, 82),
						ZIndex = 1,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene11_WaterfallJungle_sfx" }
						},
						});
					return dataList;
				case 12:
				case 34:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward12_boygirl",
						HotSpotLocation = new Point (301, 256),
						ZIndex = 3,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene12_BoyGirl_sfx" } }
						});
					// This one spot lists four separate sound rewards and no animation. How
					// several rewards on one spot are played is left to the caller.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward12_monkey",
						HotSpotLocation = new Point (212, 135),
						ZIndex = 2,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene12_Monkey1_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene12_Monkey2_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene12_Monkey3_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene12_Monkey4_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward12_monkeyswing",
						HotSpotLocation = new Point (435, 17),
						ZIndex = 1,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene12_MonkeySwing_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene12_monkeyswing", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				case 13:
				case 35:
				// Indices 13, 35 and 41 all return this scene 13 set. The background for 41 is
				// derived in GetBackgroundGraphics as 41 % 23 - 5 = 13.
				case 41:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward13_broom",
						HotSpotLocation = new Point (397, 119),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene13_Broom_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene13_broom", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward13_bugbellow",
						HotSpotLocation = new Point (212, 41),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene13_BugBellow_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward13_bugspray",
						HotSpotLocation = new Point (290, 195),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene13_BugSpray_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene13_bugspray", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				case 14:
				case 36:
				case 42:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward14_girl",
						HotSpotLocation = new Point (365, 278),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene14_Girl_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward14_torches",
						HotSpotLocation = new Point (362, 134),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene14_Torches_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward14_treegroan1",
						HotSpotLocation = new Point (221, 159),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene14_TreeGroan1_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene14_treegroan1", RewardLocation = new Point (212, 17) }
						},
						});
					// This spot mixes two sound rewards with one animation, listed sounds first.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward14_treegroan2",
						HotSpotLocation = new Point (487, 78),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene14_TreeGroan2_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene14_TreeGroan3_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene14_treegroan2", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				case 15:
				case 37:
				case 43:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward15_boyjumping",
						HotSpotLocation = new Point (408, 152),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene15_BoyJumping_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward15_bubbles",
						HotSpotLocation = new Point (212, 287),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene15_Bubbles_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward15_girljumping",
						HotSpotLocation = new Point (239, 213),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene15_GirlJumping_sfx" }
						},
						});
					return dataList;
				case 16:
				case 38:
				case 44:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward16_boy",
						HotSpotLocation = new Point (388, 272),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene16_BoyGirl1_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward16_girl",
						HotSpotLocation = new Point (235, 367),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene16_BoyGirl2_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward16_witch",
						HotSpotLocation = new Point (294, 164),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene16_Witch_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene16_witch", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				case 17:
				case 39:
				case 45:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward17_dolphins",
						HotSpotLocation = new Point (241, 415),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene17_Dolphin_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward17_girl",
						HotSpotLocation = new Point (469, 375),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene17_Girl_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward17_monster",
						HotSpotLocation = new Point (254, 30),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene17_Monster_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene17_monster", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward17_ocean",
						HotSpotLocation = new Point (212, 256),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene17_Ocean_sfx" }
						},
						});
					return dataList;
				// Scene 18 has only the first-pass index. The second pass stops at 39 (scene 17)
				// and moves on to the finish at 40.
				case 18:
					dataList = new List<RewardHotSpotInfo> ();
					// Two sound rewards on one spot, and no animation.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward18_boygirl",
						HotSpotLocation = new Point (248, 330),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene18_Boy_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene18_Girl_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward18_vulture1",
						HotSpotLocation = new Point (344, 99),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene18_Vulture_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene18_vulture1", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward18_vulture2",
						HotSpotLocation = new Point (244, 96),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene18_VultureWings_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene18_vulture2", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				case 19:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward19_boygirl",
						HotSpotLocation = new Point (235, 57),
						ZIndex = 2,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene19_BoyGirl_sfx" }
						},
						});
					// Four sound rewards on one spot; together with the spot above, scene 19 has
					// only two hot spots.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward19_dinosaurs",
						HotSpotLocation = new Point (212, 127),
						ZIndex = 1,
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene19_Dinosaur1_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene19_Dinosaur2_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene19_Dinosaur3_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene19_Dinosaur4_sfx" }
						},
						});
					return dataList;
				case 20:
					dataList = new List<RewardHotSpotInfo> ();
					// Three sound rewards on one spot; scene 20 also has only two hot spots.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward20_boygirl",
						HotSpotLocation = new Point (271, 297),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene20_Boy_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene20_Girl1_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene20_Girl2_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward20_eyes",
						HotSpotLocation = new Point (212, 19),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene20_BlinkingEyes_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene20_eyesblinking", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				case 21:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward21_airplane",
						HotSpotLocation = new Point (212, 41),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene21_Airplane_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward21_boy",
						HotSpotLocation = new Point (272, 416),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene21_Boy_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward21_derbaron",
						HotSpotLocation = new Point (292, 131),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene21_DerBaron_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward21_girl",
						HotSpotLocation = new Point (331, 431),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene21_Girl_sfx" }
						},
						});
					return dataList;
				case 22:
					dataList = new List<RewardHotSpotInfo> ();
					// Both this spot and the girl spot below end with Scene22_BoyGirl_sfx after
					// their own sound.
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward22_boy",
						HotSpotLocation = new Point (461, 348),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene22_Boy_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene22_BoyGirl_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward22_girl",
						HotSpotLocation = new Point (365, 326),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene22_Girl_sfx" }, new AudioRewardData ()
							{ RewardName = "Scene22_BoyGirl_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward22_camera",
						HotSpotLocation = new Point (467, 310),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene22_Camera_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene22_camera", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward22_creature",
						HotSpotLocation = new Point (215, 33),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene22_Creature_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene22_creature", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				// The finish screen for 40 and 46 uses names numbered 23 (RW_reward23_...,
				// Scene23_...) and has five hot spots, the most of any case.
				case 40:
				case 46:
					dataList = new List<RewardHotSpotInfo> ();
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward23_boy",
						HotSpotLocation = new Point (367, 348),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene23_Boy_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward23_finishsign",
						HotSpotLocation = new Point (266, 149),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene23_FinishSign_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward23_girl",
						HotSpotLocation = new Point (268, 348),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene23_BoyGirl_sfx" }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward23_lemur",
						HotSpotLocation = new Point (430, 267),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene23_Lemur_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene23_lemur", RewardLocation = new Point (212, 17) }
						},
						});
					dataList.Add (new RewardHotSpotInfo ()
					{
						HotSpotName = "RW_reward23_toucan",
						HotSpotLocation = new Point (375, 97),
						Rewards = new List<RewardData> () { new AudioRewardData ()
							{ RewardName = "Scene23_Toucan_sfx" }, new AnimationRewardData ()
							{ RewardName = "RW_scene23_toucan", RewardLocation = new Point (212, 17) }
						},
						});
					return dataList;
				default:
					// Unlisted indices, including 0, negatives and 47 and above, produce an empty
					// list, never null. Callers can iterate the result without a check.
					return new List<RewardHotSpotInfo> ();
			}
		}
	}
}
