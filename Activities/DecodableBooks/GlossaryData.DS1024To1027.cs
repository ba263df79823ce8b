/*
 * Fills a dictionary the caller supplies with glossary entries for four word groups, one private
 * static method per group, named DS1024 to DS1027. Each entry is keyed by the word or phrase as it
 * appears in text, and its value is a new Dictionary<string, object> with the same seven keys:
 * file, display, definition, part, extra, root and icon. The methods return nothing and only call
 * Add on their argument, so the dictionary passed in is their only output. Since they are private,
 * only other members of the partial GlossaryData class can call them.
 */
using System.Linq;
using System.Collections.Generic;
using Imagine.Interface;

namespace Imagine.Activities.DecodableBooks
{
    public partial class GlossaryData
	{
		/// <summary>
		/// Adds sixteen entries to d. Dictionary.Add throws ArgumentException on a duplicate key,
		/// so d must not already hold any of these words, and a second call with the same
		/// dictionary throws on the first key, "religious". With the default comparer the keys are
		/// case-sensitive.
		/// </summary>
		static private void GetGlossaryWordsForDS1024( Dictionary<string, object> d)
		{
			// Where extra is not null it is a nested dictionary with exactly two keys: type, which
			// in this file is antonym, synonym or idiom, and detail, the related word. Here the
			// type is antonym and the detail is nonreligious.
			d.Add( "religious", new Dictionary<string, object>	{ 
					{ "file", "religious" }, 
					{ "display", "religious" }, 
					{ "definition", "Having to do with a belief in a god or gods." }, 
					{ "part", "adjective" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "antonym" }, { "detail", "nonreligious" } } },
					{ "root", false }, 
					{ "icon", false }
			} );
			// Entries without a related word still carry the extra key, set to null. Readers of an
			// entry must allow for a present key whose value is null, not only for a missing key.
			d.Add( "national", new Dictionary<string, object>	{ 
					{ "file", "national" }, 
					{ "display", "national" }, 
					{ "definition", "Having to do with the whole country." }, 
					{ "part", "adjective" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "culture", new Dictionary<string, object>	{ 
					{ "file", "culture" }, 
					{ "display", "culture" }, 
					{ "definition", "The beliefs, art, food, and way of life of a group of people." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// The key keeps the plural as it appears in text, while file and display hold the
			// singular. Keys map surface forms to a base form in this way throughout the file.
			d.Add( "celebrations", new Dictionary<string, object>	{ 
					{ "file", "celebration" }, 
					{ "display", "celebration" }, 
					{ "definition", "A very special party or event." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "festival", new Dictionary<string, object>	{ 
					{ "file", "festival" }, 
					{ "display", "festival" }, 
					{ "definition", "A special event when many people gather together to celebrate something; sometimes called a fiesta." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// Here the key is a past-tense form and file and display hold the base verb, with root
			// set to true. Other entries whose key differs from display, such as celebrations and
			// relatives, keep root false, so root is set per entry and cannot be derived from the
			// key.
			d.Add( "pressed", new Dictionary<string, object>	{ 
					{ "file", "press" }, 
					{ "display", "press" }, 
					{ "definition", "To push against something." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", true }, 
					{ "icon", false }
			} );
			// The icon flag is a separate bool from root. Here icon is true while root is false;
			// balancing in DS1025 sets both to true.
			d.Add( "husk", new Dictionary<string, object>	{ 
					{ "file", "husk" }, 
					{ "display", "husk" }, 
					{ "definition", "The outside covering of corn or some grains." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "equator", new Dictionary<string, object>	{ 
					{ "file", "equator" }, 
					{ "display", "equator" }, 
					{ "definition", "An imaginary line that runs east to west around the center of the earth." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// continent and the next key, continents, get identical values, but each Add builds
			// its own dictionary instance. Changing one entry later does not change the other.
			d.Add( "continent", new Dictionary<string, object>	{ 
					{ "file", "continent" }, 
					{ "display", "continent" }, 
					{ "definition", "One of seven large bodies of land on the earth. These areas are separated from each other by water." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "continents", new Dictionary<string, object>	{ 
					{ "file", "continent" }, 
					{ "display", "continent" }, 
					{ "definition", "One of seven large bodies of land on the earth. These areas are separated from each other by water." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "rhythm", new Dictionary<string, object>	{ 
					{ "file", "rhythm" }, 
					{ "display", "rhythm" }, 
					{ "definition", "A beat or sound that is repeated in a pattern." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// A key may contain a space and match a whole phrase. The file value is a single
			// run-together token that is neither the key nor the display text, so it cannot be
			// built by stripping spaces from either one.
			d.Add( "prime meridian", new Dictionary<string, object>	{ 
					{ "file", "primeridian" }, 
					{ "display", "prime meridian" }, 
					{ "definition", "An imaginary line that runs north to south around the center of the earth." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// The base form celebrate has root false, while the next entry, celebrates, has root
			// true with the same file, display and definition. The two entries differ only in that
			// flag.
			d.Add( "celebrate", new Dictionary<string, object>	{ 
					{ "file", "celebrate" }, 
					{ "display", "celebrate" }, 
					{ "definition", "To show that a day or event is important by doing something special or fun." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "celebrates", new Dictionary<string, object>	{ 
					{ "file", "celebrate" }, 
					{ "display", "celebrate" }, 
					{ "definition", "To show that a day or event is important by doing something special or fun." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", true }, 
					{ "icon", false }
			} );
			d.Add( "greenery", new Dictionary<string, object>	{ 
					{ "file", "greenery" }, 
					{ "display", "greenery" }, 
					{ "definition", "Green leaves and plants." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// Plural noun key mapped to the singular file and display, with root false, the same
			// as celebrations and traditions.
			d.Add( "relatives", new Dictionary<string, object>	{ 
					{ "file", "relative" }, 
					{ "display", "relative" }, 
					{ "definition", "A person from the same family." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// Last entry of DS1024. Like the others it has no icon and no extra.
			d.Add( "traditions", new Dictionary<string, object>	{ 
					{ "file", "tradition" }, 
					{ "display", "tradition" }, 
					{ "definition", "A way of doing things that has been done for a long time." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
		}


		/// <summary>
		/// Adds nineteen entries to d. table, column and columns are also added by
		/// GetGlossaryWordsForDS1026, so calling both methods on the same dictionary throws
		/// ArgumentException at the first shared key, whichever runs second.
		/// </summary>
		static private void GetGlossaryWordsForDS1025( Dictionary<string, object> d)
		{
			// The icon is true here. In DS1026 the table entry has icon false, so that flag
			// depends on which method filled the dictionary.
			d.Add( "table", new Dictionary<string, object>	{ 
					{ "file", "table" }, 
					{ "display", "table" }, 
					{ "definition", "A list of numbers or information that is arranged in rows and columns." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// An idiom phrase stored under a reordered key, record to break, with display given as
			// the dictionary form. The part is misc and extra has type idiom and an empty detail,
			// unlike the synonym and antonym entries, which name a word.
			d.Add( "record to break", new Dictionary<string, object>	{ 
					{ "file", "breakrecord" }, 
					{ "display", "break a record" }, 
					{ "definition", "To do something better or longer than anyone ever has." }, 
					{ "part", "misc" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "idiom" }, { "detail", "" } } },
					{ "root", true }, 
					{ "icon", false }
			} );
			// A second surface form of the same idiom with an identical value. Both keys lead to
			// the same file and display.
			d.Add( "breaking any records", new Dictionary<string, object>	{ 
					{ "file", "breakrecord" }, 
					{ "display", "break a record" }, 
					{ "definition", "To do something better or longer than anyone ever has." }, 
					{ "part", "misc" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "idiom" }, { "detail", "" } } },
					{ "root", true }, 
					{ "icon", false }
			} );
			// Synonym extra: type synonym with detail disgusting, the same pattern as explained,
			// protested and collect.
			d.Add( "gross", new Dictionary<string, object>	{ 
					{ "file", "gross" }, 
					{ "display", "gross" }, 
					{ "definition", "Describes something that looks or tastes bad." }, 
					{ "part", "adjective" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "synonym" }, { "detail", "disgusting" } } },
					{ "root", false }, 
					{ "icon", false }
			} );
			// Past-tense key, base-verb file and display, and root true. Most verb entries in this
			// method follow this pattern.
			d.Add( "squirmed", new Dictionary<string, object>	{ 
					{ "file", "squirm" }, 
					{ "display", "squirm" }, 
					{ "definition", "To twist your body from side to side because you are uncomfortable or want to get free from something." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", true }, 
					{ "icon", false }
			} );
			d.Add( "suggested", new Dictionary<string, object>	{ 
					{ "file", "suggest" }, 
					{ "display", "suggest" }, 
					{ "definition", "To give an idea for others to think about." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", true }, 
					{ "icon", false }
			} );
			d.Add( "stopwatch", new Dictionary<string, object>	{ 
					{ "file", "stopwatch" }, 
					{ "display", "stopwatch" }, 
					{ "definition", "A watch that has a timer on it." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// Part values used in this file are noun, verb, adjective, adverb and misc. This entry
			// is one of the two adverbs, with miserably.
			d.Add( "unison", new Dictionary<string, object>	{ 
					{ "file", "unison" }, 
					{ "display", "unison" }, 
					{ "definition", "Describes something that is done at the same time." }, 
					{ "part", "adverb" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "explained", new Dictionary<string, object>	{ 
					{ "file", "explain" }, 
					{ "display", "explain" }, 
					{ "definition", "To say something in a way that is easy to understand." }, 
					{ "part", "verb" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "synonym" }, { "detail", "clarify" } } },
					{ "root", true }, 
					{ "icon", false }
			} );
			// The column and columns entries here are the same as those in DS1026, icon included,
			// but they are still separate Add calls on whatever dictionary is passed.
			d.Add( "column", new Dictionary<string, object>	{ 
					{ "file", "column" }, 
					{ "display", "column" }, 
					{ "definition", "A line of numbers or words written under each other from top to bottom on a page." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "columns", new Dictionary<string, object>	{ 
					{ "file", "column" }, 
					{ "display", "column" }, 
					{ "definition", "A line of numbers or words written under each other from top to bottom on a page." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// A misc phrase entry without an idiom extra. misc part alone does not mean extra is
			// filled, as record to break shows.
			d.Add( "finishing touches", new Dictionary<string, object>	{ 
					{ "file", "finishtouch" }, 
					{ "display", "finishing touch" }, 
					{ "definition", "The last thing that needs to be done before something is finished or perfect." }, 
					{ "part", "misc" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "miserably", new Dictionary<string, object>	{ 
					{ "file", "miserably" }, 
					{ "display", "miserably" }, 
					{ "definition", "Poorly and unhappily." }, 
					{ "part", "adverb" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "forfeited", new Dictionary<string, object>	{ 
					{ "file", "forfeit" }, 
					{ "display", "forfeit" }, 
					{ "definition", "To give up." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", true }, 
					{ "icon", false }
			} );
			d.Add( "protested", new Dictionary<string, object>	{ 
					{ "file", "protest" }, 
					{ "display", "protest" }, 
					{ "definition", "To say that you really disagree with something." }, 
					{ "part", "verb" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "synonym" }, { "detail", "object" } } },
					{ "root", true }, 
					{ "icon", false }
			} );
			// The only entry in this method with both root and icon true.
			d.Add( "balancing", new Dictionary<string, object>	{ 
					{ "file", "balance" }, 
					{ "display", "balance" }, 
					{ "definition", "To keep something in place without it falling over." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", true }, 
					{ "icon", true }
			} );
			d.Add( "bored", new Dictionary<string, object>	{ 
					{ "file", "bored" }, 
					{ "display", "bored" }, 
					{ "definition", "Tired and impatient because you do not think something is very interesting." }, 
					{ "part", "adjective" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "gasped", new Dictionary<string, object>	{ 
					{ "file", "gasp" }, 
					{ "display", "gasp" }, 
					{ "definition", "To take a quick, short breath in when you are surprised." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", true }, 
					{ "icon", false }
			} );
			d.Add( "exploded", new Dictionary<string, object>	{ 
					{ "file", "explode" }, 
					{ "display", "explode" }, 
					{ "definition", "To burst into small pieces, usually with a loud noise." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", true }, 
					{ "icon", false }
			} );
			// Last entry of DS1025. The key poring maps to file and display pore, with root true.
			d.Add( "poring", new Dictionary<string, object>	{ 
					{ "file", "pore" }, 
					{ "display", "pore" }, 
					{ "definition", "To look carefully at lots of papers without getting tired." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", true }, 
					{ "icon", false }
			} );
		}

		/// <summary>
		/// Adds thirty entries to d, the most of the four methods. Several words appear twice, in
		/// capitalized and lowercase form, and table, column and columns overlap with DS1025.
		/// </summary>
		static private void GetGlossaryWordsForDS1026( Dictionary<string, object> d)
		{
			d.Add( "collect", new Dictionary<string, object>	{ 
					{ "file", "collect" }, 
					{ "display", "collect" }, 
					{ "definition", "To gather information or things." }, 
					{ "part", "verb" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "synonym" }, { "detail", "gather" } } },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "data", new Dictionary<string, object>	{ 
					{ "file", "data" }, 
					{ "display", "data" }, 
					{ "definition", "Information gathered in a survey." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "survey", new Dictionary<string, object>	{ 
					{ "file", "survey" }, 
					{ "display", "survey" }, 
					{ "definition", "A set of questions you ask lots of people because you need information about them." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// Spanish and spanish are added as two keys, and display keeps the capital in both.
			// This works only while d uses a case-sensitive comparer such as the default. With
			// StringComparer.OrdinalIgnoreCase the second Add throws. Vietnamese, Russian, Korean
			// and Tagalog follow the same pair pattern.
			d.Add( "Spanish", new Dictionary<string, object>	{ 
					{ "file", "spanish" }, 
					{ "display", "Spanish" }, 
					{ "definition", "A language that comes from Spain." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// The lowercase twin of Spanish, with the same file, display, definition and icon.
			// Only the key's case differs.
			d.Add( "spanish", new Dictionary<string, object>	{ 
					{ "file", "spanish" }, 
					{ "display", "Spanish" }, 
					{ "definition", "A language that comes from Spain." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "Vietnamese", new Dictionary<string, object>	{ 
					{ "file", "vietnamese" }, 
					{ "display", "Vietnamese" }, 
					{ "definition", "A language that comes from Vietnam." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "vietnamese", new Dictionary<string, object>	{ 
					{ "file", "vietnamese" }, 
					{ "display", "Vietnamese" }, 
					{ "definition", "A language that comes from Vietnam." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// A multi-word plural key maps to the singular phrase in display and a run-together
			// token in file.
			d.Add( "tally marks", new Dictionary<string, object>	{ 
					{ "file", "tallymark" }, 
					{ "display", "tally mark" }, 
					{ "definition", "A symbol used to keep track of numbers." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// Antonym extra with detail contrast. Each of the four compare entries builds its own
			// nested extra dictionary, so they share values but not instances.
			d.Add( "compare", new Dictionary<string, object>	{ 
					{ "file", "compare" }, 
					{ "display", "compare" }, 
					{ "definition", "To see how two things are the same or different." }, 
					{ "part", "verb" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "antonym" }, { "detail", "contrast" } } },
					{ "root", false }, 
					{ "icon", false }
			} );
			// compares, compared and comparing all set root true, while the base form compare
			// above sets it false. Apart from that flag, the four values are identical.
			d.Add( "compares", new Dictionary<string, object>	{ 
					{ "file", "compare" }, 
					{ "display", "compare" }, 
					{ "definition", "To see how two things are the same or different." }, 
					{ "part", "verb" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "antonym" }, { "detail", "contrast" } } },
					{ "root", true }, 
					{ "icon", false }
			} );
			d.Add( "compared", new Dictionary<string, object>	{ 
					{ "file", "compare" }, 
					{ "display", "compare" }, 
					{ "definition", "To see how two things are the same or different." }, 
					{ "part", "verb" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "antonym" }, { "detail", "contrast" } } },
					{ "root", true }, 
					{ "icon", false }
			} );
			d.Add( "comparing", new Dictionary<string, object>	{ 
					{ "file", "compare" }, 
					{ "display", "compare" }, 
					{ "definition", "To see how two things are the same or different." }, 
					{ "part", "verb" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "antonym" }, { "detail", "contrast" } } },
					{ "root", true }, 
					{ "icon", false }
			} );
			// bar graph and bar graphs both use file bargraph with icon true. The singular and
			// plural keys must both be listed, because no entry is derived from another.
			d.Add( "bar graph", new Dictionary<string, object>	{ 
					{ "file", "bargraph" }, 
					{ "display", "bar graph" }, 
					{ "definition", "A graph that shows rectangles or bars that are drawn in different lengths to show different amounts." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "bar graphs", new Dictionary<string, object>	{ 
					{ "file", "bargraph" }, 
					{ "display", "bar graph" }, 
					{ "definition", "A graph that shows rectangles or bars that are drawn in different lengths to show different amounts." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// graph and graphs form a plural pair beside the bar graph pair. A lookup of the text
			// graph finds this entry, not bar graph, because keys must match exactly.
			d.Add( "graph", new Dictionary<string, object>	{ 
					{ "file", "graph" }, 
					{ "display", "graph" }, 
					{ "definition", "A drawing that compares information." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "graphs", new Dictionary<string, object>	{ 
					{ "file", "graph" }, 
					{ "display", "graph" }, 
					{ "definition", "A drawing that compares information." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "organize", new Dictionary<string, object>	{ 
					{ "file", "organize" }, 
					{ "display", "organize" }, 
					{ "definition", "To put something in order." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// Same key and text as the table entry in DS1025, but with icon false. Only one of the
			// two can be in a given dictionary, since Add rejects the second.
			d.Add( "table", new Dictionary<string, object>	{ 
					{ "file", "table" }, 
					{ "display", "table" }, 
					{ "definition", "A list of numbers or information that is arranged in rows and columns." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// The plural tables is added only here; DS1025 has table but not tables.
			d.Add( "tables", new Dictionary<string, object>	{ 
					{ "file", "table" }, 
					{ "display", "table" }, 
					{ "definition", "A list of numbers or information that is arranged in rows and columns." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// Identical to the DS1025 column entry, so either method gives the same value for this
			// key.
			d.Add( "column", new Dictionary<string, object>	{ 
					{ "file", "column" }, 
					{ "display", "column" }, 
					{ "definition", "A line of numbers or words written under each other from top to bottom on a page." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "columns", new Dictionary<string, object>	{ 
					{ "file", "column" }, 
					{ "display", "column" }, 
					{ "definition", "A line of numbers or words written under each other from top to bottom on a page." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// Another capitalized and lowercase language pair. file is lowercase and display is
			// capitalized in both entries.
			d.Add( "Russian", new Dictionary<string, object>	{ 
					{ "file", "russian" }, 
					{ "display", "Russian" }, 
					{ "definition", "A language that comes from Russia." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "russian", new Dictionary<string, object>	{ 
					{ "file", "russian" }, 
					{ "display", "Russian" }, 
					{ "definition", "A language that comes from Russia." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "common", new Dictionary<string, object>	{ 
					{ "file", "common" }, 
					{ "display", "common" }, 
					{ "definition", "Describes something that happens often." }, 
					{ "part", "adjective" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// The definition string includes a percent sign. The text is stored as is, with no
			// formatting.
			d.Add( "percentages", new Dictionary<string, object>	{ 
					{ "file", "percentage" }, 
					{ "display", "percentage" }, 
					{ "definition", "One part of a whole. The whole equals 100. A percentage is shown using this symbol: %" }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// pie chart and pie charts follow the same singular and plural pattern as bar graph,
			// with file piechart and icon true.
			d.Add( "pie chart", new Dictionary<string, object>	{ 
					{ "file", "piechart" }, 
					{ "display", "pie chart" }, 
					{ "definition", "A type of graph that looks like a circle divided into parts to show how each part compares to the other parts." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "pie charts", new Dictionary<string, object>	{ 
					{ "file", "piechart" }, 
					{ "display", "pie chart" }, 
					{ "definition", "A type of graph that looks like a circle divided into parts to show how each part compares to the other parts." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// Korean pair, built like the Spanish pair, so the same comparer rule applies to it.
			d.Add( "Korean", new Dictionary<string, object>	{ 
					{ "file", "korean" }, 
					{ "display", "Korean" }, 
					{ "definition", "A language that comes from Korea." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "korean", new Dictionary<string, object>	{ 
					{ "file", "korean" }, 
					{ "display", "Korean" }, 
					{ "definition", "A language that comes from Korea." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// Tagalog pair. It is the last of the language pairs in this method.
			d.Add( "Tagalog", new Dictionary<string, object>	{ 
					{ "file", "tagalog" }, 
					{ "display", "Tagalog" }, 
					{ "definition", "A language that comes from the Philippines." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			d.Add( "tagalog", new Dictionary<string, object>	{ 
					{ "file", "tagalog" }, 
					{ "display", "Tagalog" }, 
					{ "definition", "A language that comes from the Philippines." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// represents maps to the base verb represent but keeps root false, unlike most
			// inflected verb keys in this file.
			d.Add( "represents", new Dictionary<string, object>	{ 
					{ "file", "represent" }, 
					{ "display", "represent" }, 
					{ "definition", "To be a symbol for or stand for something." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
		}

		/// <summary>
		/// Adds nineteen entries to d. None of its keys are added by the other three methods, so it
		/// can fill the same dictionary as any of them without a duplicate-key exception.
		/// </summary>
		static private void GetGlossaryWordsForDS1027( Dictionary<string, object> d)
		{
			// First DS1027 entry, an adjective with no extra, root or icon.
			d.Add( "complex", new Dictionary<string, object>	{ 
					{ "file", "complex" }, 
					{ "display", "complex" }, 
					{ "definition", "Describes something that has lots of parts and is usually hard to understand." }, 
					{ "part", "adjective" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// Plural key ecosystems mapped to the singular, with root false.
			d.Add( "ecosystems", new Dictionary<string, object>	{ 
					{ "file", "ecosystem" }, 
					{ "display", "ecosystem" }, 
					{ "definition", "The plants and animals that live in a specific area." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "rainforest", new Dictionary<string, object>	{ 
					{ "file", "rainforest" }, 
					{ "display", "rainforest" }, 
					{ "definition", "A thick forest that gets a large amount of rain every year." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "rainforests", new Dictionary<string, object>	{ 
					{ "file", "rainforest" }, 
					{ "display", "rainforest" }, 
					{ "definition", "A thick forest that gets a large amount of rain every year." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// Synonym extra with detail environment. environment also has its own entry further
			// down, added as a separate key.
			d.Add( "climates", new Dictionary<string, object>	{ 
					{ "file", "climate" }, 
					{ "display", "climate" }, 
					{ "definition", "The normal weather in an area." }, 
					{ "part", "noun" }, 
					{ "extra", new Dictionary<string, object>{ { "type", "synonym" }, { "detail", "environment" } } },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "support", new Dictionary<string, object>	{ 
					{ "file", "support" }, 
					{ "display", "support" }, 
					{ "definition", "To help; to keep something alive." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// A two-word key for a phrase noun. file joins the words, as with the phrase entries
			// in the other methods.
			d.Add( "forest floor", new Dictionary<string, object>	{ 
					{ "file", "forestfloor" }, 
					{ "display", "forest floor" }, 
					{ "definition", "The bottom layer of the rainforest." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// This entry is also the detail of the climates synonym. Nothing links the two entries
			// apart from that string value.
			d.Add( "environment", new Dictionary<string, object>	{ 
					{ "file", "environment" }, 
					{ "display", "environment" }, 
					{ "definition", "Air, water, and land on Earth." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "nutrients", new Dictionary<string, object>	{ 
					{ "file", "nutrient" }, 
					{ "display", "nutrient" }, 
					{ "definition", "A chemical or food that helps plants or animals grow." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "colony", new Dictionary<string, object>	{ 
					{ "file", "colony" }, 
					{ "display", "colony" }, 
					{ "definition", "A group of ants that lives together." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "canopy", new Dictionary<string, object>	{ 
					{ "file", "canopy" }, 
					{ "display", "canopy" }, 
					{ "definition", "The leaves and branches of trees that make a roof in the forest." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "understory", new Dictionary<string, object>	{ 
					{ "file", "understory" }, 
					{ "display", "understory" }, 
					{ "definition", "The area of a forest that grows in the shade of the taller trees. The understory has shrubs and young trees." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "humid", new Dictionary<string, object>	{ 
					{ "file", "humid" }, 
					{ "display", "humid" }, 
					{ "definition", "Describes the weather when the air feels wet." }, 
					{ "part", "adjective" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			d.Add( "creatures", new Dictionary<string, object>	{ 
					{ "file", "creature" }, 
					{ "display", "creature" }, 
					{ "definition", "An animal or insect." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// An inflected verb key with root true, mapped to the base form overpopulate.
			d.Add( "overpopulating", new Dictionary<string, object>	{ 
					{ "file", "overpopulate" }, 
					{ "display", "overpopulate" }, 
					{ "definition", "To fill an area with too many animals or people." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", true }, 
					{ "icon", false }
			} );
			// The key, file and display are all thrust, and root is false.
			d.Add( "thrust", new Dictionary<string, object>	{ 
					{ "file", "thrust" }, 
					{ "display", "thrust" }, 
					{ "definition", "To push something forward quickly." }, 
					{ "part", "verb" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// The only entry in DS1027 with icon set to true.
			d.Add( "binoculars", new Dictionary<string, object>	{ 
					{ "file", "binoculars" }, 
					{ "display", "binoculars" }, 
					{ "definition", "A pair of special glasses that you hold up to your eyes, so you can see things that are far away." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", true }
			} );
			// The part is noun here, though the key word can be used as an adjective. Each entry
			// stores part as given and nothing checks it.
			d.Add( "emergent", new Dictionary<string, object>	{ 
					{ "file", "emergent" }, 
					{ "display", "emergent" }, 
					{ "definition", "A layer in the rainforest that has very large trees, which grow above the tops of most other trees." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
			// The last entry, where key, file and display are the same word. After this call d
			// holds every DS1027 key as well as whatever it held before.
			d.Add( "species", new Dictionary<string, object>	{ 
					{ "file", "species" }, 
					{ "display", "species" }, 
					{ "definition", "Animals or plants that share the same characteristics." }, 
					{ "part", "noun" }, 
					{ "extra", null },
					{ "root", false }, 
					{ "icon", false }
			} );
		}
	}
}
