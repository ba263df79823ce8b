/*
 * Fills a caller-supplied dictionary with glossary entries keyed by the word or phrase as it is
 * written. Each value is a small dictionary with the same seven keys: file, display, definition,
 * part, extra, root and icon. The method only adds, through Dictionary.Add, so if the dictionary
 * already holds any of these keys, Add throws ArgumentException part way through and the entries
 * added before it stay in place. One entry, 'french', has a different shape and names two other
 * entries of the same dictionary by their keys.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks
{
	public partial class GlossaryData
	{
		/// <summary>
		/// Values are typed object, so readers cast them back. 'root' and 'icon' are boxed bools,
		/// 'extra' is null or a nested Dictionary&lt;string, object&gt;, and file, display,
		/// definition and part are strings.
		/// </summary>
		private static void GetGlossaryWordsForDS2022 (Dictionary<string, object> d)
		{
			// The key keeps the plural 'events' while file and display hold 'event', yet root
			// stays false. Compare 'imagined' below, where root is true, so the root flag is set
			// per entry and is not derived from whether the key and display differ.
			d.Add ("events", new Dictionary<string, object> () {
				{ "file", "event" },
				{ "display", "event" },
				{ "definition", "Something special or important that happens." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("order", new Dictionary<string, object> () {
				{ "file", "order" },
				{ "display", "order" },
				{ "definition", "The way things happen. For example: first, next, and last." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});

			// icon is also set per entry and does not follow part. The noun 'pyramid' has it true,
			// while the noun 'order' above has it false.
			d.Add ("pyramid", new Dictionary<string, object> () {
				{ "file", "pyramid" },
				{ "display", "pyramid" },
				{ "definition", "A large building that has four walls shaped like a triangle that meet at a point." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// The file value 'towernoun' keeps this entry apart from 'towered' below, whose file
			// is 'towerverb', even though both show the display text 'tower'.
			d.Add ("tower", new Dictionary<string, object> () {
				{ "file", "towernoun" },
				{ "display", "tower" },
				{ "definition", "A tall, narrow building." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("bridge", new Dictionary<string, object> () {
				{ "file", "bridge" },
				{ "display", "bridge" },
				{ "definition", "A structure that lets people go from one side to another." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// 'imagine' and 'imagined' hold equal values in every field except root. Each is a
			// separate dictionary instance, so editing one entry leaves the other unchanged, and a
			// definition change must be made in both.
			d.Add ("imagine", new Dictionary<string, object> () {
				{ "file", "imagine" },
				{ "display", "imagine" },
				{ "definition", "To form a picture in your mind about something." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("imagined", new Dictionary<string, object> () {
				{ "file", "imagine" },
				{ "display", "imagine" },
				{ "definition", "To form a picture in your mind about something." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			// The inflected key 'admired' maps to the base form 'admire' for file and display,
			// with root true.
			d.Add ("admired", new Dictionary<string, object> () {
				{ "file", "admire" },
				{ "display", "admire" },
				{ "definition", "To like someone or something because you think the person or thing is amazing." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("freedom", new Dictionary<string, object> () {
				{ "file", "freedom" },
				{ "display", "freedom" },
				{ "definition", "The ability to do what you want without being controlled by anyone." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// 'celebrate' is added again by GetGlossaryWordsForDS2024. If both methods fill one
			// dictionary, the second Add of this key throws ArgumentException.
			d.Add ("celebrate", new Dictionary<string, object> () {
				{ "file", "celebrate" },
				{ "display", "celebrate" },
				{ "definition", "To show that a day or event is important by doing something special or fun." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("independent", new Dictionary<string, object> () {
				{ "file", "independent" },
				{ "display", "independent" },
				{ "definition", "Not being owned or controlled by someone else. A country is independent when no other country tells it what to do." },
				{ "part", "adjective" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("leaders", new Dictionary<string, object> () {
				{ "file", "leader" },
				{ "display", "leader" },
				{ "definition", "The people or person in charge of a group." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// The file is 'designverb' while the display is plain 'design', so file values cannot
			// be built from display text.
			d.Add ("design", new Dictionary<string, object> () {
				{ "file", "designverb" },
				{ "display", "design" },
				{ "definition", "To plan or make a drawing of something that will be built or made." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("harbor", new Dictionary<string, object> () {
				{ "file", "harbor" },
				{ "display", "harbor" },
				{ "definition", "An area of calm water where ships are safe." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("island", new Dictionary<string, object> () {
				{ "file", "island" },
				{ "display", "island" },
				{ "definition", "Land that has water all around it." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("welcome", new Dictionary<string, object> () {
				{ "file", "welcome" },
				{ "display", "welcome" },
				{ "definition", "To say hello or greet someone who has arrived." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("welcomes", new Dictionary<string, object> () {
				{ "file", "welcome" },
				{ "display", "welcome" },
				{ "definition", "To say hello or greet someone who has arrived." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("several", new Dictionary<string, object> () {
				{ "file", "several" },
				{ "display", "several" },
				{ "definition", "More than a few, but not a lot." },
				{ "part", "adjective" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// Here 'extra' is a nested dictionary with 'type' and 'detail' rather than null, so
			// code reading extra must handle both shapes. This is the only entry in this method
			// whose extra is not null.
			d.Add ("finished", new Dictionary<string, object> () {
				{ "file", "finish" },
				{ "display", "finish" },
				{ "definition", "To complete." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, object> () {
					{ "type", "synonym" },
					{ "detail", "done" }
				} },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("towered", new Dictionary<string, object> () {
				{ "file", "towerverb" },
				{ "display", "tower" },
				{ "definition", "To be much taller than the things around you." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", true }
			});
			d.Add ("ambassador", new Dictionary<string, object> () {
				{ "file", "ambassador" },
				{ "display", "ambassador" },
				{ "definition", "A person who represents his or her government in another country." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// The key is lowercase 'paris' while the display is 'Paris'. The default string
			// comparer of Dictionary is case-sensitive, so a lookup of 'Paris' would not find this
			// entry.
			d.Add ("paris", new Dictionary<string, object> () {
				{ "file", "paris" },
				{ "display", "Paris" },
				{ "definition", "The capital city of France; the city where the leaders of France work." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("birthday", new Dictionary<string, object> () {
				{ "file", "birthday" },
				{ "display", "birthday" },
				{ "definition", "The day or anniversary of a beginning." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("present", new Dictionary<string, object> () {
				{ "file", "present" },
				{ "display", "present" },
				{ "definition", "Something you give someone." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("arrived", new Dictionary<string, object> () {
				{ "file", "arrive" },
				{ "display", "arrive" },
				{ "definition", "To get somewhere." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			// The key contains a space, so only a lookup of the whole string 'taken apart' matches
			// it. The file drops the space to 'takeapart', and the display uses the base form
			// 'take apart'.
			d.Add ("taken apart", new Dictionary<string, object> () {
				{ "file", "takeapart" },
				{ "display", "take apart" },
				{ "definition", "To separate into different pieces." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("finally", new Dictionary<string, object> () {
				{ "file", "finally" },
				{ "display", "finally" },
				{ "definition", "After a long time, or when something happens last." },
				{ "part", "adverb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// The plural key 'decades' maps to 'decade' with root false.
			d.Add ("decades", new Dictionary<string, object> () {
				{ "file", "decade" },
				{ "display", "decade" },
				{ "definition", "Ten years." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});

			// This entry has no file, display or other glossary fields, only 'pages': a
			// List<string> of 11 items read by position. Position 2 holds 'FrenchAdj', position 8
			// holds 'FrenchNoun', and the other nine are null. Readers must check for 'pages'
			// before reading the usual keys, and the named strings must match keys added in this
			// method.
			d.Add ("french", new Dictionary<string, object> () {
				{ "pages", new List<string> () {
					null,
					null,
					"FrenchAdj",
					null,
					null,
					null,
					null,
					null,
					"FrenchNoun",
					null,
					null
				} }
			});

			// Its key is referenced by name from the 'pages' list above, so renaming it means
			// changing that string too. Unlike most keys here it is capitalised, and a lookup must
			// use this exact spelling.
			d.Add ("FrenchAdj", new Dictionary<string, object> () {
				{ "file", "frenchadj" },
				{ "display", "French" },
				{ "definition", "Describes anything that comes from France, a country in Europe (like the French flag or French food). " },
				{ "part", "adjective" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// This is the second target of 'pages'. It shares the display 'French' with FrenchAdj
			// and is told apart by file 'frenchnoun', part 'noun' and icon true.
			d.Add ("FrenchNoun", new Dictionary<string, object> () {
				{ "file", "frenchnoun" },
				{ "display", "French" },
				{ "definition", "People from France." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});

			// The plural key maps to singular file and display 'immigrant' with root false.
			d.Add ("immigrants", new Dictionary<string, object> () {
				{ "file", "immigrant" },
				{ "display", "immigrant" },
				{ "definition", "Someone who comes to a country to live there." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});

			d.Add ("create", new Dictionary<string, object> () {
				{ "file", "create" },
				{ "display", "create" },
				{ "definition", "To make something." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
		}

	}
}
