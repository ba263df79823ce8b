/*
 * Fills a dictionary supplied by the caller with glossary entries, with one method per word list
 * and each entry added through Dictionary.Add. Each outer key is a word or phrase as it may appear
 * in text, often in an inflected or capitalised form. Each key maps to its own new
 * Dictionary<string, object> holding the same seven keys: file, display, definition, part, extra,
 * root and icon. Several keys in one method can share a display word and file name, so different
 * surface forms lead to one headword. The methods keep no state of their own and write only into
 * the d they receive. Because Add throws on a repeated key, each method needs a dictionary that
 * does not already hold any of its keys.
 */
using System.Collections.Generic;
using System.Linq;


namespace Imagine.Activities.DecodableBooks
{
	public partial class GlossaryData
	{
		////////////////////
		//	Private Members
		////////////////////

		private static void GetGlossaryWordsForDS1017 (Dictionary<string, object> d)
		{
			// Both casings are added because a Dictionary<string, ...> built with the default
			// comparer matches keys ordinally and case-sensitively, so a lookup of "hawaii" would
			// not find "Hawaii". If d was created with a case-insensitive comparer, the second Add
			// would throw ArgumentException for a duplicate key. Each key gets its own new inner
			// dictionary, so the two entries have equal content but are different objects.
			d.Add ("Hawaii", new Dictionary <string, object> {{"file", "hawaii"}, {"display", "Hawaii"}, {"definition", "A group of islands in the Pacific Ocean; part of the United States."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("hawaii", new Dictionary <string, object> {{"file", "hawaii"}, {"display", "Hawaii"}, {"definition", "A group of islands in the Pacific Ocean; part of the United States."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			// Inner values are typed as object. file, display, definition and part hold strings,
			// root and icon hold boxed bools, and extra holds either null or another dictionary.
			// Readers must therefore cast each value, as in (bool)entry["icon"], and test extra
			// for null before indexing into it.
			d.Add ("board", new Dictionary <string, object> {{"file", "board"}, {"display", "board"}, {"definition", "A straight, hard, flat piece of wood."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			// A plural key maps to its singular headword: "boards" gets display "board" and the
			// same file as the "board" entry above, with root left false. In these tables root is
			// true only on verb entries whose key is an inflected form of the display word.
			d.Add ("boards", new Dictionary <string, object> {{"file", "board"}, {"display", "board"}, {"definition", "A straight, hard, flat piece of wood."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			// Past tense "invented" points at the base verb, with display and file both "invent"
			// and root true. GetGlossaryWordsForDS1018 adds the same key with a different value
			// that carries a synonym in extra. Both methods therefore cannot fill one dictionary
			// without Add throwing, and the dictionary that receives the key decides which value a
			// lookup returns.
			d.Add ("invented", new Dictionary <string, object> {{"file", "invent"}, {"display", "invent"}, {"definition", "To make a new thing that is useful (an invention)."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add ("slice", new Dictionary <string, object> {{"file", "slice"}, {"display", "slice"}, {"definition", "To cut."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("style", new Dictionary <string, object> {{"file", "style"}, {"display", "style"}, {"definition", "A certain way of doing something."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			// "attached" and the later "attach" are separate keys with the same file, display and
			// definition. Only root differs: it is true for the inflected key and false for the
			// base form.
			d.Add ("attached", new Dictionary <string, object> {{"file", "attach"}, {"display", "attach"}, {"definition", "To make two things stick together."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add ("tubed", new Dictionary <string, object> {{"file", "tube"}, {"display", "tube"}, {"definition", "To ride on a board while a wave circles around you, like a tube."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			// A key can be several words separated by spaces, so a lookup must pass the whole
			// phrase "hang ten". The file value is a separate compact name without the space.
			d.Add ("hang ten", new Dictionary <string, object> {{"file", "hangten"}, {"display", "hang ten"}, {"definition", "To stand on the front of a board while surfing."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("rails", new Dictionary <string, object> {{"file", "rail"}, {"display", "rail"}, {"definition", "A long, narrow bar of wood or metal."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("bolted", new Dictionary <string, object> {{"file", "bolt"}, {"display", "bolt"}, {"definition", "To make something stay by putting nails or screws in it."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add ("improved", new Dictionary <string, object> {{"file", "improve"}, {"display", "improve"}, {"definition", "To make something better."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			// The file name need not equal the display word: "design" uses "designnoun". Later,
			// the "bulge" entries use "bulgenoun" and "bulgeverb" to keep the noun and verb senses
			// apart while both display "bulge".
			d.Add ("design", new Dictionary <string, object> {{"file", "designnoun"}, {"display", "design"}, {"definition", "The way something has been made and the way it looks."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("bindings", new Dictionary <string, object> {{"file", "binding"}, {"display", "binding"}, {"definition", "Something that keeps your feet stuck to a snowboard."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("attach", new Dictionary <string, object> {{"file", "attach"}, {"display", "attach"}, {"definition", "To make two things stick together."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("perform", new Dictionary <string, object> {{"file", "perform"}, {"display", "perform"}, {"definition", "To do something in front of others."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			// Definitions are stored exactly as written. This one refers to its reading ("In this
			// article"), so any place that shows this entry shows that wording too.
			d.Add ("carve", new Dictionary <string, object> {{"file", "carve"}, {"display", "carve"}, {"definition", "In this article, carve means to cut into the surface of snow, using the edge of the snowboard."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			// part uses lowercase labels. Across these tables the labels are noun, verb,
			// adjective, adverb and misc, and misc is used for the phrases "lights, camera, and
			// action" and "headed for trouble".
			d.Add ("extreme", new Dictionary <string, object> {{"file", "extreme"}, {"display", "extreme"}, {"definition", "Describes something that doesn't happen every day and could be dangerous."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
		}
		
		/// <summary>
		/// Adds the DS1018 word list into d. "invented" and "unplanned" here carry an extra
		/// dictionary naming a synonym, where most entries leave extra null.
		/// </summary>
		private static void GetGlossaryWordsForDS1018 (Dictionary<string, object> d)
		{
			d.Add ("serendipity", new Dictionary <string, object> {{"file", "serendipity"}, {"display", "serendipity"}, {"definition", "When important things are found by accident."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("noticed", new Dictionary <string, object> {{"file", "notice"}, {"display", "notice"}, {"definition", "To see, hear, or touch something."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			// When extra is present, it is a new Dictionary<string, object> whose "type" key names
			// the relation and whose "detail" key holds the related word; for "invented" these are
			// synonym and "create". Readers reach it by casting entry["extra"] and then indexing
			// that dictionary separately.
			d.Add ("invented", new Dictionary <string, object> {{"file", "invent"}, {"display", "invent"}, {"definition", "To make a new thing that is useful (an invention). "}, {"part", "verb"}, {"extra", new Dictionary <string, object> { { "type", "synonym" }, { "detail", "create" } }}, {"root", true}, {"icon", false}});
			d.Add ("weak", new Dictionary <string, object> {{"file", "weak"}, {"display", "weak"}, {"definition", "Not strong."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
			// icon is true here for "mold" and false for "weak". Across these methods icon is set
			// only on nouns and on the adjective "hollow", and never on a verb.
			d.Add ("mold", new Dictionary <string, object> {{"file", "mold"}, {"display", "mold"}, {"definition", "A fuzzy fungus that grows on things that are wet, warm, or decaying."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("medicine", new Dictionary <string, object> {{"file", "medicine"}, {"display", "medicine"}, {"definition", "Something used to make sick people better."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("penicillin", new Dictionary <string, object> {{"file", "penicillin"}, {"display", "penicillin"}, {"definition", "A type of medicine used to treat infections. "}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("invention", new Dictionary <string, object> {{"file", "invention"}, {"display", "invention"}, {"definition", "A useful item that has been made. Could be a good tool or machine."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			// The plural "inventions" repeats the "invention" value with root false, following the
			// rule that only inflected verb keys set root.
			d.Add ("inventions", new Dictionary <string, object> {{"file", "invention"}, {"display", "invention"}, {"definition", "A useful item that has been made. Could be a good tool or machine."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("heal", new Dictionary <string, object> {{"file", "heal"}, {"display", "heal"}, {"definition", "To make healthy."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			// The synonym in detail, "accidental", is plain text and is not itself a key in these
			// tables.
			d.Add ("unplanned", new Dictionary <string, object> {{"file", "unplanned"}, {"display", "unplanned"}, {"definition", "Not expected."}, {"part", "adjective"}, {"extra", new Dictionary <string, object> { { "type", "synonym" }, { "detail", "accidental" } }}, {"root", false}, {"icon", false}});
			d.Add ("solve", new Dictionary <string, object> {{"file", "solve"}, {"display", "solve"}, {"definition", "To find the answer to a problem."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
		}

		/// <summary>
		/// Adds the DS1019 word list. Its "main characters" key is plural, while
		/// GetGlossaryWordsForDS1020 adds the singular "main character" with the same file and
		/// definition. The two keys differ, so both can go into one dictionary.
		/// </summary>
		private static void GetGlossaryWordsForDS1019 (Dictionary<string, object> d)
		{
			d.Add ("main characters", new Dictionary <string, object> {{"file", "maincharacter"}, {"display", "main character"}, {"definition", "The person who is most important in a play or story."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("script", new Dictionary <string, object> {{"file", "script"}, {"display", "script"}, {"definition", "How a play is written on paper. It includes the words the characters should say and how they should act."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			// "solved" is a different key from "solve" in GetGlossaryWordsForDS1018, so both can
			// be added to the same d. They share file and display, and root is true only here.
			d.Add ("solved", new Dictionary <string, object> {{"file", "solve"}, {"display", "solve"}, {"definition", "To find the answer to a problem."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add ("dialogue", new Dictionary <string, object> {{"file", "dialogue"}, {"display", "dialogue"}, {"definition", "When two or more people are talking to each other in a play or story."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("lines", new Dictionary <string, object> {{"file", "line"}, {"display", "line"}, {"definition", "The words that an actor or actress says in a play."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			// The key contains commas and spaces and must match the phrase exactly. Its file value
			// is a compact name, and part is misc because the phrase is not a single word class.
			d.Add ("lights, camera, and action", new Dictionary <string, object> {{"file", "lightscamaction"}, {"display", "lights, camera, and action"}, {"definition", "A phrase used when making movies that tells the lights and camera to turn on and the actors and actresses to start acting."}, {"part", "misc"}, {"extra", null}, {"root", false}, {"icon", false}});
			// "affects" is a present-tense form, yet root is still true. root follows whether the
			// verb key is inflected, not its tense.
			d.Add ("affects", new Dictionary <string, object> {{"file", "affect"}, {"display", "affect"}, {"definition", "To change the way something behaves."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add ("interact", new Dictionary <string, object> {{"file", "interact"}, {"display", "interact"}, {"definition", "When people interact with each other, they talk to each other or work together."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("time period", new Dictionary <string, object> {{"file", "timeperiod"}, {"display", "time period"}, {"definition", "A length of time in history."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("confused", new Dictionary <string, object> {{"file", "confused"}, {"display", "confused"}, {"definition", "Mixed up. Describes how you feel when you don't understand."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("memorize", new Dictionary <string, object> {{"file", "memorize"}, {"display", "memorize"}, {"definition", "To remember what you read so that you can repeat it to someone else."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
		}

		/// <summary>
		/// Adds the DS1020 word list, including the idiom entry whose extra has an empty detail and
		/// the antonym entry whose detail is a multi-word phrase.
		/// </summary>
		private static void GetGlossaryWordsForDS1020 (Dictionary<string, object> d)
		{
			d.Add ("perfume", new Dictionary <string, object> {{"file", "perfume"}, {"display", "perfume"}, {"definition", "A liquid used to give people or things a good scent."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			// "perfumes" copies the icon flag of "perfume", so both surface forms show the same
			// icon setting.
			d.Add ("perfumes", new Dictionary <string, object> {{"file", "perfume"}, {"display", "perfume"}, {"definition", "A liquid used to give people or things a good scent."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("scene", new Dictionary <string, object> {{"file", "scene"}, {"display", "scene"}, {"definition", "A play is divided into scenes. During a scene, there is no change in time or location."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("bandit", new Dictionary <string, object> {{"file", "bandit"}, {"display", "bandit"}, {"definition", "Someone who steals things."}, {"part", "noun"}, {"extra", new Dictionary <string, object> { { "type", "synonym" }, { "detail", "crook" } }}, {"root", false}, {"icon", true}});
			d.Add ("movie set", new Dictionary <string, object> {{"file", "movieset"}, {"display", "movie set"}, {"definition", "Where movies are made."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("costar", new Dictionary <string, object> {{"file", "costar"}, {"display", "costar"}, {"definition", "Actors or actresses who share the two main roles. If there are two main characters in a movie, they are costars."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("kidnapper", new Dictionary <string, object> {{"file", "kidnapper"}, {"display", "kidnapper"}, {"definition", "Someone who takes a child or other person away without permission."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("allergic", new Dictionary <string, object> {{"file", "allergic"}, {"display", "allergic"}, {"definition", "Describes a person who has a bad reaction to something. If people are allergic to flowers, they might sneeze a lot."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("main character", new Dictionary <string, object> {{"file", "maincharacter"}, {"display", "main character"}, {"definition", "The person who is most important in a play or story."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			// For the idiom type, detail is an empty string rather than null. Code that shows
			// detail must therefore handle an empty value as well as a word.
			d.Add ("headed for trouble", new Dictionary <string, object> {{"file", "headedtrouble"}, {"display", "headed for trouble"}, {"definition", "An idiom that means something bad is going to happen because of your decisions."}, {"part", "misc"}, {"extra", new Dictionary <string, object> { { "type", "idiom" }, { "detail", "" } }}, {"root", false}, {"icon", false}});
			// The plural noun "suspects" maps to display "suspect" and file "suspectnoun". root
			// stays false because the entry is a noun.
			d.Add ("suspects", new Dictionary <string, object> {{"file", "suspectnoun"}, {"display", "suspect"}, {"definition", "A person that others think did something bad, like break the law."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("expensive", new Dictionary <string, object> {{"file", "expensive"}, {"display", "expensive"}, {"definition", "Describes something that costs a lot of money, like perfume."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
			// The file value "escapeMM" does not match the display word and keeps its mixed case.
			// Code must use file as given rather than build it from the key or display.
			d.Add ("escape", new Dictionary <string, object> {{"file", "escapeMM"}, {"display", "escape"}, {"definition", "To get away before someone catches you."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("gasp", new Dictionary <string, object> {{"file", "gasp"}, {"display", "gasp"}, {"definition", "To take a quick, short breath in when you are surprised."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("identity", new Dictionary <string, object> {{"file", "identity"}, {"display", "identity"}, {"definition", "Your name or other title that describes who you are."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("proof", new Dictionary <string, object> {{"file", "proof"}, {"display", "proof"}, {"definition", "Facts that show something is true."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("defeated", new Dictionary <string, object> {{"file", "defeated"}, {"display", "defeated"}, {"definition", "Describes someone who has given up."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
			// An antonym detail can hold more than one word, as "pay attention" does here.
			d.Add ("ignore", new Dictionary <string, object> {{"file", "ignore"}, {"display", "ignore"}, {"definition", "To act like you can't see or hear someone."}, {"part", "verb"}, {"extra", new Dictionary <string, object> { { "type", "antonym" }, { "detail", "pay attention" } }}, {"root", false}, {"icon", false}});
		}

		/// <summary>
		/// Adds the DS1021 word list, which includes a noun and a verb that share the spelling
		/// "bulge" but use different file names.
		/// </summary>
		private static void GetGlossaryWordsForDS1021 (Dictionary<string, object> d)
		{
			d.Add ("eruption", new Dictionary <string, object> {{"file", "eruption"}, {"display", "eruption"}, {"definition", "When something explodes, usually a volcano."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("erupted", new Dictionary <string, object> {{"file", "erupt"}, {"display", "erupt"}, {"definition", "To suddenly explode."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add ("timeline", new Dictionary <string, object> {{"file", "timeline"}, {"display", "timeline"}, {"definition", "A line that shows when things happened."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			// "compound word" is another extra type, again with an empty detail. The "earthquakes"
			// entry below builds its own separate extra dictionary with the same content.
			d.Add ("earthquake", new Dictionary <string, object> {{"file", "earthquake"}, {"display", "earthquake"}, {"definition", "When the ground shakes, caused by hot gases or rock moving deep inside the Earth."}, {"part", "noun"}, {"extra", new Dictionary <string, object> { { "type", "compound word" }, { "detail", "" } }}, {"root", false}, {"icon", false}});
			d.Add ("earthquakes", new Dictionary <string, object> {{"file", "earthquake"}, {"display", "earthquake"}, {"definition", "When the ground shakes, caused by hot gases or rock moving deep inside the Earth."}, {"part", "noun"}, {"extra", new Dictionary <string, object> { { "type", "compound word" }, { "detail", "" } }}, {"root", false}, {"icon", false}});
			d.Add ("shooting", new Dictionary <string, object> {{"file", "shoot"}, {"display", "shoot"}, {"definition", "To move quickly."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add ("craters", new Dictionary <string, object> {{"file", "crater"}, {"display", "crater"}, {"definition", "A round hole in the ground made by an explosion or something falling on it."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			// "bulge" and "bulges" use the noun file "bulgenoun" and set icon. The verb entry
			// "bulged" uses "bulgeverb", has its own definition and sets root instead of icon.
			d.Add ("bulge", new Dictionary <string, object> {{"file", "bulgenoun"}, {"display", "bulge"}, {"definition", "Part of something that curves or sticks out."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("bulges", new Dictionary <string, object> {{"file", "bulgenoun"}, {"display", "bulge"}, {"definition", "Part of something that curves or sticks out."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("bulged", new Dictionary <string, object> {{"file", "bulgeverb"}, {"display", "bulge"}, {"definition", "To swell or stick out."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add ("exploded", new Dictionary <string, object> {{"file", "explode"}, {"display", "explode"}, {"definition", "To burst into small pieces, usually with a loud noise."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			// "explosions" is an inflected noun, so root stays false even though the key differs
			// from the display word.
			d.Add ("explosions", new Dictionary <string, object> {{"file", "explosion"}, {"display", "explosion"}, {"definition", "The act of bursting into small pieces, usually with a loud noise. When something explodes, it makes an explosion."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add ("ash", new Dictionary <string, object> {{"file", "ash"}, {"display", "ash"}, {"definition", "Soft gray powder that is there after something burns."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
		}

		/// <summary>
		/// Adds the DS1022 word list, including a two-word verb and both casings of "French".
		/// </summary>
		private static void GetGlossaryWordsForDS1022 (Dictionary<string, object> d)
		{
			d.Add ("harbor", new Dictionary <string, object> {{"file", "harbor"}, {"display", "harbor"}, {"definition", "An area of calm water where ships are safe."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("island", new Dictionary <string, object> {{"file", "island"}, {"display", "island"}, {"definition", "Land that has water all around it."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			// This entry combines root true with a synonym extra, so the two fields are set
			// independently.
			d.Add ("finished", new Dictionary <string, object> {{"file", "finish"}, {"display", "finish"}, {"definition", "To complete."}, {"part", "verb"}, {"extra", new Dictionary <string, object> { { "type", "synonym" }, { "detail", "done" } }}, {"root", true}, {"icon", false}});
			d.Add ("arrived", new Dictionary <string, object> {{"file", "arrive"}, {"display", "arrive"}, {"definition", "To get somewhere."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			// The two-word verb key "taken apart" maps to the base form "take apart" with root
			// true. Its file value "takeapart" drops the space.
			d.Add ("taken apart", new Dictionary <string, object> {{"file", "takeapart"}, {"display", "take apart"}, {"definition", "To separate into different pieces."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add ("French", new Dictionary <string, object> {{"file", "frenchnoun"}, {"display", "French"}, {"definition", "People from France."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			// As with "Hawaii", the lowercase key repeats the capitalised entry so that a
			// case-sensitive lookup finds either spelling. The value keeps display "French".
			d.Add ("french", new Dictionary <string, object> {{"file", "frenchnoun"}, {"display", "French"}, {"definition", "People from France."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("creation", new Dictionary <string, object> {{"file", "creation"}, {"display", "creation"}, {"definition", "The act of making something."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
		}

		/// <summary>
		/// Adds the DS1023 word list, including a key with a non-ASCII letter and two entries
		/// carrying antonyms.
		/// </summary>
		private static void GetGlossaryWordsForDS1023 (Dictionary<string, object> d)
		{
			// The key contains "ñ", but the file value is the plain-letter "pinata". Under ordinal
			// comparison, a lookup must use the same character encoding of "ñ" as this key, since
			// a decomposed form would not match.
			d.Add ("piñata", new Dictionary <string, object> {{"file", "pinata"}, {"display", "piñata"}, {"definition", "A decorated container that is filled with candy and gifts and is usually hung up at a party."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("hollow", new Dictionary <string, object> {{"file", "hollow"}, {"display", "hollow"}, {"definition", "Describes something that is empty inside."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", true}});
			// The antonym detail "expensive" is also a key in GetGlossaryWordsForDS1020, but
			// detail is plain text and nothing in this code links the two entries.
			d.Add ("inexpensive", new Dictionary <string, object> {{"file", "inexpensive"}, {"display", "inexpensive"}, {"definition", "Describes something that doesn't cost a lot of money."}, {"part", "adjective"}, {"extra", new Dictionary <string, object> { { "type", "antonym" }, { "detail", "expensive" } }}, {"root", false}, {"icon", false}});
			d.Add ("decorate", new Dictionary <string, object> {{"file", "decorate"}, {"display", "decorate"}, {"definition", "To make something more beautiful by adding pretty things to it."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			// This is the only adverb in these tables, and it carries a synonym extra.
			d.Add ("probably", new Dictionary <string, object> {{"file", "probably"}, {"display", "probably"}, {"definition", "Describes something that is very likely to happen or be true."}, {"part", "adverb"}, {"extra", new Dictionary <string, object> { { "type", "synonym" }, { "detail", "likely" } }}, {"root", false}, {"icon", false}});
			d.Add ("scrambling", new Dictionary <string, object> {{"file", "scramble"}, {"display", "scramble"}, {"definition", "To move or do something quickly, especially when in a hurry."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add ("popular", new Dictionary <string, object> {{"file", "popular"}, {"display", "popular"}, {"definition", "Describes something that many people like."}, {"part", "adjective"}, {"extra", new Dictionary <string, object> { { "type", "antonym" }, { "detail", "unpopular" } }}, {"root", false}, {"icon", false}});
			// Unlike the other file values here, "Mexico" keeps a capital letter. Both casings of
			// the key share it unchanged.
			d.Add ("Mexico", new Dictionary <string, object> {{"file", "Mexico"}, {"display", "Mexico"}, {"definition", "A country in North America; south of the USA."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add ("mexico", new Dictionary <string, object> {{"file", "Mexico"}, {"display", "Mexico"}, {"definition", "A country in North America; south of the USA."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
		}
	}
}
