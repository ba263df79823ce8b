/*
 * Builds the glossary entries for the DS1011 to DS1016 books by filling a caller-supplied
 * dictionary. Each of the six private static methods adds entries to the Dictionary<string,
 * object> it is given. Each key is the word or phrase as it appears in the text, and its value is
 * a new inner dictionary with the same seven keys: file, display, definition, part, extra, root
 * and icon. The methods share no state and return nothing, so they can be called in any order. The
 * precondition is that the target dictionary must not already hold a key the method adds, because
 * Dictionary.Add throws ArgumentException on a duplicate key.
 */
namespace Imagine.Activities.DecodableBooks
{
	using System.Collections.Generic;
	using System.Linq;

	public partial class GlossaryData
	{
		/// <summary>
		/// Adds the DS1011 entries to d, including idioms and a simile. The inner dictionaries are
		/// typed as object, so a reader must cast: file, display, definition and part hold strings,
		/// root and icon hold bools, and extra holds either null or a nested Dictionary&lt;string,
		/// object&gt;. If any key added here is already in d, Add throws partway through and leaves
		/// the entries added before it in place.
		/// </summary>
		private static void GetGlossaryWordsForDS1011(Dictionary<string, object> d)
		{
			// The key is the inflected form that appears in the story, and file and display give
			// its base form, so "signaled" resolves to "signal". In these methods root is true
			// where a verb key is inflected away from its display form like this.
			d.Add("signaled", new Dictionary<string, object>()
			{
				{ "file", "signal" },
				{ "display", "signal" },
				{ "definition", "To make a sound or action to tell someone to do something." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			// For idioms, part is "misc" and extra is a nested dictionary whose type is "idiom"
			// and whose detail is an empty string. Code that reads detail therefore gets "" rather
			// than null for these entries.
			d.Add("settle down", new Dictionary<string, object>()
			{
				{ "file", "settledown" },
				{ "display", "settle down" },
				{ "definition", "An idiom that means \"calm down and be quiet.\"" },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, object>()
					{
						{ "type", "idiom" },
						{ "detail", "" }
					}
				},
				{ "root", false },
				{ "icon", false },
			});
			// The key keeps the apostrophe and spaces of the phrase, while the file value drops
			// both ("hotwater"). So file names cannot be rebuilt from keys by stripping characters
			// alone.
			d.Add("you'll be in hot water", new Dictionary<string, object>()
			{
				{ "file", "hotwater" },
				{ "display", "you'll be in hot water" },
				{ "definition", "An idiom that means \"you'll be in trouble.\"" },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, object>()
					{
						{ "type", "idiom" },
						{ "detail", "" }
					}
				},
				{ "root", false },
				{ "icon", false },
			});
			d.Add("demanded", new Dictionary<string, object>()
			{
				{ "file", "demand" },
				{ "display", "demand" },
				{ "definition", "To give an order." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			d.Add("wondered", new Dictionary<string, object>()
			{
				{ "file", "wonder" },
				{ "display", "wonder" },
				{ "definition", "To think about something." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			d.Add("couple", new Dictionary<string, object>()
			{
				{ "file", "couple" },
				{ "display", "couple" },
				{ "definition", "A pair, or two." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// The key and the display text differ in both case and punctuation. The key is
			// lowercase with no question mark, and display is "What's with the shoes, dude?". A
			// lookup by this key only matches the exact lowercase string without the "?".
			d.Add("what's with the shoes, dude", new Dictionary<string, object>()
			{
				{ "file", "shoesdude" },
				{ "display", "What's with the shoes, dude?" },
				{ "definition", "An idiom that means his shoes are unusual. No one else is wearing shoes like those." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, object>()
					{
						{ "type", "idiom" },
						{ "detail", "" }
					}
				},
				{ "root", false },
				{ "icon", false },
			});
			d.Add("quetzal", new Dictionary<string, object>()
			{
				{ "file", "quetzal" },
				{ "display", "quetzal" },
				{ "definition", "The type of money they use in Guatemala." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// The key uses the past tense "chose", while file and display use the base form
			// ("chooseteams", "choose teams"). That is why root is true even though the entry is a
			// two-word verb phrase.
			d.Add("chose teams", new Dictionary<string, object>()
			{
				{ "file", "chooseteams" },
				{ "display", "choose teams" },
				{ "definition", "To pick the people who will be on your team." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			d.Add("trudged", new Dictionary<string, object>()
			{
				{ "file", "trudge" },
				{ "display", "trudge" },
				{ "definition", "To walk slowly and unhappily." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			// Here the key already equals the display form, so root is false. Compare "signaled",
			// where the key is an inflected form.
			d.Add("announce", new Dictionary<string, object>()
			{
				{ "file", "announce" },
				{ "display", "announce" },
				{ "definition", "To say out loud to a group of people." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("let alone", new Dictionary<string, object>()
			{
				{ "file", "letalone" },
				{ "display", "let alone" },
				{ "definition", "An idiom you use to show what can't be done." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, object>()
					{
						{ "type", "idiom" },
						{ "detail", "" }
					}
				},
				{ "root", false },
				{ "icon", false },
			});
			d.Add("of course", new Dictionary<string, object>()
			{
				{ "file", "ofcourse" },
				{ "display", "of course" },
				{ "definition", "An idiom used when something happens that was expected." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, object>()
					{
						{ "type", "idiom" },
						{ "detail", "" }
					}
				},
				{ "root", false },
				{ "icon", false },
			});
			d.Add("spinning", new Dictionary<string, object>()
			{
				{ "file", "spin" },
				{ "display", "spin" },
				{ "definition", "To turn around and around fast." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			d.Add("flick", new Dictionary<string, object>()
			{
				{ "file", "flick" },
				{ "display", "flick" },
				{ "definition", "A quick movement up." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("under control", new Dictionary<string, object>()
			{
				{ "file", "undercontrol" },
				{ "display", "under control" },
				{ "definition", "To make things move or happen the way you want them to." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, object>()
					{
						{ "type", "idiom" },
						{ "detail", "" }
					}
				},
				{ "root", false },
				{ "icon", false },
			});
			// This entry uses the same extra layout as the idioms, but its type is "simile".
			// Consumers that branch on extra["type"] see at least two figurative types in this
			// method.
			d.Add("quick as lightning", new Dictionary<string, object>()
			{
				{ "file", "quicklightning" },
				{ "display", "quick as lightning" },
				{ "definition", "This is a simile that means the boy is going really fast." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, object>()
					{
						{ "type", "simile" },
						{ "detail", "" }
					}
				},
				{ "root", false },
				{ "icon", false },
			});
			d.Add("speeding", new Dictionary<string, object>()
			{
				{ "file", "speed" },
				{ "display", "speed" },
				{ "definition", "To travel quickly." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			d.Add("dribbling", new Dictionary<string, object>()
			{
				{ "file", "dribble" },
				{ "display", "dribble" },
				{ "definition", "To move a soccer ball with your feet or a basketball with your hands." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			d.Add("avoiding", new Dictionary<string, object>()
			{
				{ "file", "avoid" },
				{ "display", "avoid" },
				{ "definition", "To stay away from." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
		}

		/// <summary>
		/// Adds the four DS1012 entries to d. None of them has an extra dictionary, and none sets
		/// root to true.
		/// </summary>
		private static void GetGlossaryWordsForDS1012(Dictionary<string, object> d)
		{
			// This is the first entry in these methods with icon set to true. Only the icon flag
			// marks such entries, and the field is independent of part and root.
			d.Add("crowded", new Dictionary<string, object>()
			{
				{ "file", "crowded" },
				{ "display", "crowded" },
				{ "definition", "Describes when there are too many people in a small space." },
				{ "part", "adjective" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			d.Add("freedom", new Dictionary<string, object>()
			{
				{ "file", "freedom" },
				{ "display", "freedom" },
				{ "definition", "The ability to do what you want without being controlled by anyone." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("pioneers", new Dictionary<string, object>()
			{
				{ "file", "pioneer" },
				{ "display", "pioneer" },
				{ "definition", "A person who is the first to do something or the first to live in a place." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("space", new Dictionary<string, object>()
			{
				{ "file", "space" },
				{ "display", "space" },
				{ "definition", "Space is an empty area. The area beyond the earth’s atmosphere where the planets and stars are is also called space, or outer space." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
		}

		/// <summary>
		/// Adds the eight DS1013 entries to d, with definitions around immunization. The key
		/// "germs" and its values are added here and again in GetGlossaryWordsForDS1014, so the two
		/// methods cannot both fill the same dictionary without the second Add throwing.
		/// </summary>
		private static void GetGlossaryWordsForDS1013(Dictionary<string, object> d)
		{
			d.Add("immunize", new Dictionary<string, object>()
			{
				{ "file", "immunize" },
				{ "display", "immunize" },
				{ "definition", "To protect you from disease by putting a small amount of germs into your body." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			// Here "shot" has icon true. The "shots" entry in GetGlossaryWordsForDS1014 points to
			// the same file with icon false, because each key carries its own flags rather than
			// inheriting them from the file.
			d.Add("shot", new Dictionary<string, object>()
			{
				{ "file", "shot" },
				{ "display", "shot" },
				{ "definition", "Something a doctor puts in your body with a needle to keep you from getting sick. One kind of shot is an immunization shot." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			d.Add("pretend", new Dictionary<string, object>()
			{
				{ "file", "pretend" },
				{ "display", "pretend" },
				{ "definition", "To act like something is true or to use your imagination." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("army", new Dictionary<string, object>()
			{
				{ "file", "army" },
				{ "display", "army" },
				{ "definition", "A group that fights to protect something. In this article the army is in your body. It's an army of antibodies that fights germs." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("antibodies", new Dictionary<string, object>()
			{
				{ "file", "antibodies" },
				{ "display", "antibodies" },
				{ "definition", "Are produced by the body's white blood cells to fight germs." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// Plural noun keys map to a singular file and display ("germs" to "germ") but keep
			// root false. So root follows the verb-inflection pattern, not every mismatch between
			// key and display.
			d.Add("germs", new Dictionary<string, object>()
			{
				{ "file", "germ" },
				{ "display", "germ" },
				{ "definition", "A very small living thing that can make you sick." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("soldiers", new Dictionary<string, object>()
			{
				{ "file", "soldier" },
				{ "display", "soldier" },
				{ "definition", "A person that fights to protect others." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// The verb "stores" reduces to "store" and is flagged root true. "soldiers" just above
			// is a plural noun with root false.
			d.Add("stores", new Dictionary<string, object>()
			{
				{ "file", "store" },
				{ "display", "store" },
				{ "definition", "To save extra things until you need them." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
		}

		/// <summary>
		/// Adds the DS1014 entries to d, with definitions around disease and vaccination. Several
		/// keys here repeat entries that GetGlossaryWordsForDS1013 also defines, so each method is
		/// meant to fill its own dictionary.
		/// </summary>
		private static void GetGlossaryWordsForDS1014(Dictionary<string, object> d)
		{
			d.Add("polio", new Dictionary<string, object>()
			{
				{ "file", "polio" },
				{ "display", "polio" },
				{ "definition", "A disease that affects the nerves in the spine. Because of this disease, some people are never able to use certain muscles." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("smallpox", new Dictionary<string, object>()
			{
				{ "file", "smallpox" },
				{ "display", "smallpox" },
				{ "definition", "A serious sickness that makes spots and marks on your skin." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("cure", new Dictionary<string, object>()
			{
				{ "file", "cure" },
				{ "display", "cure" },
				{ "definition", "To make an illness go away." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("flu", new Dictionary<string, object>()
			{
				{ "file", "flu" },
				{ "display", "flu" },
				{ "definition", "A sickness that makes you very tired and weak." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// This definition starts in lower case and has no final period, unlike its neighbours.
			// Any display code gets the string exactly as written here.
			d.Add("pass", new Dictionary<string, object>()
			{
				{ "file", "pass" },
				{ "display", "pass" },
				{ "definition", "to give to someone else" },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("problem", new Dictionary<string, object>()
			{
				{ "file", "problem" },
				{ "display", "problem" },
				{ "definition", "Something that causes trouble." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// Here "hypothesized" resolves to the base verb "hypothesize" with root true,
			// following the same pattern as the other inflected verbs.
			d.Add("hypothesized", new Dictionary<string, object>()
			{
				{ "file", "hypothesize" },
				{ "display", "hypothesize" },
				{ "definition", "To make an educated guess." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			d.Add("twice", new Dictionary<string, object>()
			{
				{ "file", "twice" },
				{ "display", "twice" },
				{ "definition", "Two times." },
				{ "part", "adverb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// This entry has the same key, file, display, definition and flags as the "germs"
			// entry added by GetGlossaryWordsForDS1013. It is repeated here so this method's
			// dictionary is complete on its own.
			d.Add("germs", new Dictionary<string, object>()
			{
				{ "file", "germ" },
				{ "display", "germ" },
				{ "definition", "A very small living thing that can make you sick." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// This phrase uses part "misc" like the idioms, but its extra is null, so code that
			// reads extra["type"] must check for null first. The key says "this" while display
			// says "an", so the displayed wording is not the key text.
			d.Add("test this idea", new Dictionary<string, object>()
			{
				{ "file", "testidea" },
				{ "display", "test an idea" },
				{ "definition", "A phrase that means you check to see if you were right." },
				{ "part", "misc" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("finally", new Dictionary<string, object>()
			{
				{ "file", "finally" },
				{ "display", "finally" },
				{ "definition", "After a long time, or when something happens last." },
				{ "part", "adverb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("catching", new Dictionary<string, object>()
			{
				{ "file", "catch" },
				{ "display", "catch" },
				{ "definition", "To get, especially a sickness." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			// Here "shots" shares file "shot" and the same definition as the singular entry, with
			// root false because it is a plural noun. Its icon is false.
			d.Add("shots", new Dictionary<string, object>()
			{
				{ "file", "shot" },
				{ "display", "shot" },
				{ "definition", "Something a doctor puts in your body with a needle to keep you from getting sick. One kind of shot is an immunization shot." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
		}

		/// <summary>
		/// Adds the DS1015 entries to d, on Greek myths and weaving. Several spellings and
		/// inflections point at one shared file, so one glossary file can be reached from several
		/// keys.
		/// </summary>
		private static void GetGlossaryWordsForDS1015(Dictionary<string, object> d)
		{
			// The default Dictionary comparer is case-sensitive, so "Greece" and "greece" are
			// separate keys. Both are added with identical values so that a lookup of either
			// capitalization finds the entry. Neither key collides with the other on Add.
			d.Add("Greece", new Dictionary<string, object>()
			{
				{ "file", "greece" },
				{ "display", "Greece" },
				{ "definition", "A country in Europe. Many of the ideas from ancient Greece are still around today." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			// This is the lowercase twin of "Greece" above. If one of the pair changes, the other
			// must change too, or the two capitalizations will show different content.
			d.Add("greece", new Dictionary<string, object>()
			{
				{ "file", "greece" },
				{ "display", "Greece" },
				{ "definition", "A country in Europe. Many of the ideas from ancient Greece are still around today." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			d.Add("characteristics", new Dictionary<string, object>()
			{
				{ "file", "characteristic" },
				{ "display", "characteristic" },
				{ "definition", "Something that describes and identifies a person or thing." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("nature", new Dictionary<string, object>()
			{
				{ "file", "nature" },
				{ "display", "nature" },
				{ "definition", "Everything in the world that is not made by humans, like animals, plants, and the weather." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// This is one of three keys here ("gods and goddesses", "goddess", "god or goddess")
			// that all point to file "godandgoddess" with the display "god and goddess". Each copy
			// must be edited separately.
			d.Add("gods and goddesses", new Dictionary<string, object>()
			{
				{ "file", "godandgoddess" },
				{ "display", "god and goddess" },
				{ "definition", "The characters in myths who control the world or parts of it." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("pride", new Dictionary<string, object>()
			{
				{ "file", "pride" },
				{ "display", "pride" },
				{ "definition", "A feeling of importance because of something you can do." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("proud", new Dictionary<string, object>()
			{
				{ "file", "proud" },
				{ "display", "proud" },
				{ "definition", "Describes a person who is pleased about something he or she did." },
				{ "part", "adjective" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// The irregular past "wove" maps to "weave" with root true. The bare "weave" key
			// further down carries root false, and "weaving" carries root true, so the flag
			// belongs to the key, not to the shared file.
			d.Add("wove", new Dictionary<string, object>()
			{
				{ "file", "weave" },
				{ "display", "weave" },
				{ "definition", "To make cloth by tightly crossing threads over and under each other." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", true },
			});
			// "goddess" reuses the combined "godandgoddess" file and display, not a singular one.
			// A lookup of the singular form therefore shows the paired heading.
			d.Add("goddess", new Dictionary<string, object>()
			{
				{ "file", "godandgoddess" },
				{ "display", "god and goddess" },
				{ "definition", "The characters in myths who control the world or parts of it." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// The key is already the base form, so root is false here, while "wove" and "weaving"
			// share this file with root true.
			d.Add("weave", new Dictionary<string, object>()
			{
				{ "file", "weave" },
				{ "display", "weave" },
				{ "definition", "To make cloth by tightly crossing threads over and under each other." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			d.Add("talented", new Dictionary<string, object>()
			{
				{ "file", "talented" },
				{ "display", "talented" },
				{ "definition", "Describes a person with skill and ability to do something." },
				{ "part", "adjective" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("wisdom", new Dictionary<string, object>()
			{
				{ "file", "wisdom" },
				{ "display", "wisdom" },
				{ "definition", "Knowledge gained through experience and time." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("crafts", new Dictionary<string, object>()
			{
				{ "file", "craft" },
				{ "display", "craft" },
				{ "definition", "Something you make with your hands." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// The present participle "weaving" resolves to the same "weave" file as "wove", with
			// the same flags.
			d.Add("weaving", new Dictionary<string, object>()
			{
				{ "file", "weave" },
				{ "display", "weave" },
				{ "definition", "To make cloth by tightly crossing threads over and under each other." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", true },
			});
			d.Add("eternity", new Dictionary<string, object>()
			{
				{ "file", "eternity" },
				{ "display", "eternity" },
				{ "definition", "Time that doesn't end; lasts forever." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// This is the third key routed to "godandgoddess". Its "or" wording appears only in
			// the key and is not shown to the reader, since display stays "god and goddess".
			d.Add("god or goddess", new Dictionary<string, object>()
			{
				{ "file", "godandgoddess" },
				{ "display", "god and goddess" },
				{ "definition", "The characters in myths who control the world or parts of it." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// The only extra of type "synonym" in these methods. Its detail carries a word
			// ("respect") rather than the empty string the idioms use, so consumers cannot assume
			// detail is empty.
			d.Add("admiring", new Dictionary<string, object>()
			{
				{ "file", "admire" },
				{ "display", "admire" },
				{ "definition", "To like someone or something because you think the person or thing is amazing." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, object>()
					{
						{ "type", "synonym" },
						{ "detail", "respect" }
					}
				},
				{ "root", true },
				{ "icon", false },
			});
		}

		/// <summary>
		/// Adds the DS1016 entries to d, on a chariot story. As in DS1015, proper nouns appear
		/// under both capitalized and lowercase keys so that case-sensitive lookups succeed either
		/// way.
		/// </summary>
		private static void GetGlossaryWordsForDS1016(Dictionary<string, object> d)
		{
			// This phrase is part "misc" with extra null, like "test this idea". Only some misc
			// entries carry an idiom dictionary in extra.
			d.Add("prove it", new Dictionary<string, object>()
			{
				{ "file", "proveit" },
				{ "display", "prove it" },
				{ "definition", "A phrase used when you don't believe something, and you want to see if it's true." },
				{ "part", "misc" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("chariot", new Dictionary<string, object>()
			{
				{ "file", "chariot" },
				{ "display", "chariot" },
				{ "definition", "A type of transportation that is pulled by horses." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			d.Add("boldly", new Dictionary<string, object>()
			{
				{ "file", "boldly" },
				{ "display", "boldly" },
				{ "definition", "With bravery." },
				{ "part", "adverb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("grant me a favor", new Dictionary<string, object>()
			{
				{ "file", "grantmeafavor" },
				{ "display", "grant me a favor" },
				{ "definition", "A phrase that means \"give me my wish.\"" },
				{ "part", "misc" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("proof", new Dictionary<string, object>()
			{
				{ "file", "proof" },
				{ "display", "proof" },
				{ "definition", "Facts that show something is true." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// The definition and part are taken as written. part is stored as "adverb" here, so
			// grouping by part will place this entry with the adverbs.
			d.Add("blazing", new Dictionary<string, object>()
			{
				{ "file", "blazing" },
				{ "display", "blazing" },
				{ "definition", "Burning." },
				{ "part", "adverb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// This idiom is also a verb phrase in past form ("given" resolves to "give"). So,
			// unlike the other idioms, it has root true together with an idiom extra.
			d.Add("given his word", new Dictionary<string, object>()
			{
				{ "file", "givehisword" },
				{ "display", "give his word" },
				{ "definition", "To make a promise." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, object>()
					{
						{ "type", "idiom" },
						{ "detail", "" }
					}
				},
				{ "root", true },
				{ "icon", false },
			});
			d.Add("stables", new Dictionary<string, object>()
			{
				{ "file", "stable" },
				{ "display", "stable" },
				{ "definition", "The place where horses live and are kept." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			d.Add("harnessed", new Dictionary<string, object>()
			{
				{ "file", "harness" },
				{ "display", "harness" },
				{ "definition", "To prepare horses to ride by placing a harness over each horse's head." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", true },
			});
			d.Add("urge", new Dictionary<string, object>()
			{
				{ "file", "urge" },
				{ "display", "urge" },
				{ "definition", "To encourage." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("refused", new Dictionary<string, object>()
			{
				{ "file", "refuse" },
				{ "display", "refuse" },
				{ "definition", "To say no to something." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			// The file value and the display value are separate fields. Here file is "reign" while
			// display is "rein", so the file name cannot be derived from the display text.
			d.Add("reins", new Dictionary<string, object>()
			{
				{ "file", "reign" },
				{ "display", "rein" },
				{ "definition", "The rope held when riding a horse to slow the horse down or to stay in control." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			d.Add("realized", new Dictionary<string, object>()
			{
				{ "file", "realize" },
				{ "display", "realize" },
				{ "definition", "To suddenly understand something." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			d.Add("master", new Dictionary<string, object>()
			{
				{ "file", "master" },
				{ "display", "master" },
				{ "definition", "A person who owns or controls something is the master of that thing." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// Here "galloped" resolves to "gallop", and both root and icon are true. The flags can
			// be combined on one entry.
			d.Add("galloped", new Dictionary<string, object>()
			{
				{ "file", "gallop" },
				{ "display", "gallop" },
				{ "definition", "To run, especially if a horse." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", true },
			});
			d.Add("shattering", new Dictionary<string, object>()
			{
				{ "file", "shatter" },
				{ "display", "shatter" },
				{ "definition", "To break into many small pieces." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false },
			});
			d.Add("instantly", new Dictionary<string, object>()
			{
				{ "file", "instantly" },
				{ "display", "instantly" },
				{ "definition", "Immediately; in a moment." },
				{ "part", "adverb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("honor", new Dictionary<string, object>()
			{
				{ "file", "honor" },
				{ "display", "honor" },
				{ "definition", "To do what you promised." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			// This is the capitalized key of the pair with "milky way" below. Both carry identical
			// values, so an exact-case lookup of either form finds the same file and definition.
			d.Add("Milky Way", new Dictionary<string, object>()
			{
				{ "file", "milkyway" },
				{ "display", "Milky Way" },
				{ "definition", "The white band of stars that stretch across the sky at night." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			d.Add("milky way", new Dictionary<string, object>()
			{
				{ "file", "milkyway" },
				{ "display", "Milky Way" },
				{ "definition", "The white band of stars that stretch across the sky at night." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true },
			});
			// "Zeus" and "zeus" are added as separate keys with identical values, for the same
			// case-sensitive lookup reason as "Greece" and "Milky Way". Renaming or editing one of
			// them without the other would make the two capitalizations show different content.
			d.Add("Zeus", new Dictionary<string, object>()
			{
				{ "file", "zeus" },
				{ "display", "Zeus" },
				{ "definition", "The king of the gods in Greek mythology. He also controlled the sky and thunder." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
			d.Add("zeus", new Dictionary<string, object>()
			{
				{ "file", "zeus" },
				{ "display", "Zeus" },
				{ "definition", "The king of the gods in Greek mythology. He also controlled the sky and thunder." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false },
			});
		}
	}
}
