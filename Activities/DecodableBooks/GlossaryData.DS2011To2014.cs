/*
 * Fills caller-supplied dictionaries with glossary entries for four word sets, one static method
 * per set. Each method adds a fixed list of entries to the dictionary it is given. Each key is the
 * word or phrase as written in the text, and each value is a nested string-to-object dictionary
 * with the same seven keys: "file", "display", "definition", "part", "extra", "root" and "icon".
 * The methods return nothing and keep no state, so the dictionary argument is the only thing they
 * change. Dictionary.Add throws on a key that is already present, and some keys recur across sets,
 * so the caller decides which sets may be loaded into one dictionary.
 */
using System.Collections.Generic;
namespace Imagine.Activities.DecodableBooks
{
 	public partial class GlossaryData
	{
		/// <summary>
		/// Adds the DS2011 entries to d. With no access modifier these methods are private, so only
		/// GlossaryData and its other partial parts can call them. A null d throws
		/// NullReferenceException on the first Add. A key already in d throws ArgumentException at
		/// that entry, and the entries added before it stay in d. Values are boxed as object, so
		/// readers must cast, as in (bool)entry["root"] or (string)entry["display"].
		/// </summary>
		static void GetGlossaryWordsForDS2011(Dictionary<string, object> d)
		{
			// The key is the form found in the text ("signaled"), while display and file give the
			// base form ("signal"). In all four sets, root is true only on verb entries of this
			// kind. Plural nouns such as "governments" keep root false even though their display
			// is singular.
			d.Add("signaled", new Dictionary<string, object>() { { "file", "signal" }, { "display", "signal" }, { "definition", "To make a sound or action to tell someone to do something." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			// A multi-word key is matched as one string. For figures of speech, extra is a nested
			// dictionary whose "type" names the kind ("idiom") and whose "detail" is empty.
			// Entries with nothing extra store null instead, so a reader must test extra for null
			// before indexing it.
			d.Add("settle down", new Dictionary<string, object>() { { "file", "settledown" }, { "display", "settle down" }, { "definition", "An idiom that means \"calm down and be quiet.\"" }, { "part", "misc" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			// The file value is not always the display text with spaces and punctuation removed.
			// This long phrase maps to the shorter "hotwater", while "settle down" above maps to
			// "settledown".
			d.Add("you'll be in hot water", new Dictionary<string, object>() { { "file", "hotwater" }, { "display", "you'll be in hot water" }, { "definition", "An idiom that means \"you'll be in trouble.\"" }, { "part", "misc" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			// Same inflected-verb pattern as "signaled": the key "demanded" has display and file
			// "demand", with root true.
			d.Add("demanded", new Dictionary<string, object>() { { "file", "demand" }, { "display", "demand" }, { "definition", "To give an order." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("wondered", new Dictionary<string, object>() { { "file", "wonder" }, { "display", "wonder" }, { "definition", "To think about something." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			// Key, display and file are identical here, so root stays false. This is the usual
			// shape for a word already in its base form.
			d.Add("couple", new Dictionary<string, object>() { { "file", "couple" }, { "display", "couple" }, { "definition", "A pair, or two." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			// The key is lowercase and has no question mark, while display has the capital letter
			// and the "?" shown to the reader. Display therefore cannot be rebuilt from the key,
			// nor the key from display.
			d.Add("what's with the shoes, dude", new Dictionary<string, object>() { { "file", "shoesdude" }, { "display", "What's with the shoes, dude?" }, { "definition", "An idiom that means his shoes are unusual. No one else is wearing shoes like those." }, { "part", "misc" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			d.Add("quetzal", new Dictionary<string, object>() { { "file", "quetzal" }, { "display", "quetzal" }, { "definition", "The type of money they use in Guatemala." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			// Irregular forms are mapped entry by entry. The key "chose teams" gets display
			// "choose teams" and file "chooseteams", and root is true as for the regular verbs.
			d.Add("chose teams", new Dictionary<string, object>() { { "file", "chooseteams" }, { "display", "choose teams" }, { "definition", "To pick the people who will be on your team." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("trudged", new Dictionary<string, object>() { { "file", "trudge" }, { "display", "trudge" }, { "definition", "To walk slowly and unhappily." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			// "announce" is stored only in its base form. Other forms such as "announced" have no
			// key of their own, so a lookup of such a form in this set finds nothing.
			d.Add("announce", new Dictionary<string, object>() { { "file", "announce" }, { "display", "announce" }, { "definition", "To say out loud to a group of people." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("let alone", new Dictionary<string, object>() { { "file", "letalone" }, { "display", "let alone" }, { "definition", "An idiom you use to show what can't be done." }, { "part", "misc" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			d.Add("of course", new Dictionary<string, object>() { { "file", "ofcourse" }, { "display", "of course" }, { "definition", "An idiom used when something happens that was expected." }, { "part", "misc" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			// The doubled consonant is dropped by hand: key "spinning", display and file "spin".
			// Nothing here derives one from the other.
			d.Add("spinning", new Dictionary<string, object>() { { "file", "spin" }, { "display", "spin" }, { "definition", "To turn around and around fast." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("flick", new Dictionary<string, object>() { { "file", "flick" }, { "display", "flick" }, { "definition", "A quick movement up." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("under control", new Dictionary<string, object>() { { "file", "undercontrol" }, { "display", "under control" }, { "definition", "To make things move or happen the way you want them to." }, { "part", "misc" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			// Similes use the same extra shape as idioms, with "type" set to "simile" and "detail"
			// left empty.
			d.Add("quick as lightning", new Dictionary<string, object>() { { "file", "quicklightning" }, { "display", "quick as lightning" }, { "definition", "This is a simile that means the boy is going really fast." }, { "part", "misc" }, { "extra", new Dictionary<string, object>() { { "type", "simile" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			d.Add("speeding", new Dictionary<string, object>() { { "file", "speed" }, { "display", "speed" }, { "definition", "To travel quickly." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("dribbling", new Dictionary<string, object>() { { "file", "dribble" }, { "display", "dribble" }, { "definition", "To move a soccer ball with your feet or a basketball with your hands." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("avoiding", new Dictionary<string, object>() { { "file", "avoid" }, { "display", "avoid" }, { "definition", "To stay away from." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
		}
		/// <summary>
		/// Adds the DS2012 entries to d. Its "spread" key is also added by the DS2014 method, so
		/// calling both methods on one dictionary throws ArgumentException at "spread" in whichever
		/// runs second.
		/// </summary>
		static void GetGlossaryWordsForDS2012(Dictionary<string, object> d)
		{
			d.Add("basement", new Dictionary<string, object>() { { "file", "basement" }, { "display", "basement" }, { "definition", "The part of a house that is underground." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("can't stand", new Dictionary<string, object>() { { "file", "cantstand" }, { "display", "can't stand" }, { "definition", "A phrase that means you don't want to do something anymore." }, { "part", "misc" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			// icon is set per entry, independently of part and root. Across the sets it is true on
			// nouns, adjectives and a verb alike.
			d.Add("crowded", new Dictionary<string, object>() { { "file", "crowded" }, { "display", "crowded" }, { "definition", "Describes when there are too many people in a small space." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", true } });
			// For a synonym, extra's "detail" holds the synonym itself ("frequently") rather than
			// an empty string, and "type" is "synonym".
			d.Add("often", new Dictionary<string, object>() { { "file", "often" }, { "display", "often" }, { "definition", "Almost always." }, { "part", "adverb" }, { "extra", new Dictionary<string, object>() { { "type", "synonym" }, { "detail", "frequently" } } }, { "root", false }, { "icon", false } });
			// Not every inflected phrase sets root. Here the key says "packed" and display says
			// "pack up their families", but part is "misc" and root is false.
			d.Add("packed up their families", new Dictionary<string, object>() { { "file", "packupfam" }, { "display", "pack up their families" }, { "definition", "An idiom that means to gather your family and things together and move somewhere else." }, { "part", "misc" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			d.Add("unsettled", new Dictionary<string, object>() { { "file", "unsettled" }, { "display", "unsettled" }, { "definition", "Describes a place that no one has lived in before." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("wilderness", new Dictionary<string, object>() { { "file", "wilderness" }, { "display", "wilderness" }, { "definition", "Land that has not been changed by humans." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("governments", new Dictionary<string, object>() { { "file", "government" }, { "display", "government" }, { "definition", "A group of people that make laws and lead a nation." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("businesses", new Dictionary<string, object>() { { "file", "business" }, { "display", "business" }, { "definition", "A store or factory is a business because it buys, makes, or sells things." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("freedom", new Dictionary<string, object>() { { "file", "freedom" }, { "display", "freedom" }, { "definition", "The ability to do what you want without being controlled by anyone." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			// These two keys differ only in the first letter's case. With the default ordinal
			// comparer they are two entries with identical values, so either spelling is found. If
			// d were built with a case-insensitive comparer, the second Add would throw
			// ArgumentException.
			d.Add("The pilgrims", new Dictionary<string, object>() { { "file", "thepilgrims" }, { "display", "the pilgrims" }, { "definition", "People who came to America so they could practice their own beliefs about God." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
			d.Add("the pilgrims", new Dictionary<string, object>() { { "file", "thepilgrims" }, { "display", "the pilgrims" }, { "definition", "People who came to America so they could practice their own beliefs about God." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
			// The key is lowercase while display restores "England". Under the default comparer, a
			// capitalized "England" passed as the key would not match this entry. The file value
			// also carries a suffix that display does not.
			d.Add("england", new Dictionary<string, object>() { { "file", "englandDFM" }, { "display", "England" }, { "definition", "A country in Europe, where the pilgrims came from." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
			// Singular "government" and plural "governments" are separate keys with the same file,
			// display and definition, and both keep root false.
			d.Add("government", new Dictionary<string, object>() { { "file", "government" }, { "display", "government" }, { "definition", "A group of people that make laws and lead a nation." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("worship", new Dictionary<string, object>() { { "file", "worship" }, { "display", "worship" }, { "definition", "To show love and respect." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("claim", new Dictionary<string, object>() { { "file", "claim" }, { "display", "claim" }, { "definition", "To take something that doesn't belong to anyone." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
			// The two synonym entries point at each other's display form. "established" lists
			// "form", and "formed" below lists "establish". Neither detail string is itself a key
			// in this set, so treating detail as a key finds no entry.
			d.Add("established", new Dictionary<string, object>() { { "file", "establish" }, { "display", "establish" }, { "definition", "To make or build." }, { "part", "verb" }, { "extra", new Dictionary<string, object>() { { "type", "synonym" }, { "detail", "form" } } }, { "root", true }, { "icon", false } });
			d.Add("eventually", new Dictionary<string, object>() { { "file", "eventually" }, { "display", "eventually" }, { "definition", "Another way of saying \"after a long time.\"" }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("formed", new Dictionary<string, object>() { { "file", "form" }, { "display", "form" }, { "definition", "to make" }, { "part", "verb" }, { "extra", new Dictionary<string, object>() { { "type", "synonym" }, { "detail", "establish" } } }, { "root", true }, { "icon", false } });
			d.Add("headed", new Dictionary<string, object>() { { "file", "head" }, { "display", "head" }, { "definition", "To move toward something. To head in a direction." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("available", new Dictionary<string, object>() { { "file", "available" }, { "display", "available" }, { "definition", "Describes something that is found easily." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
			// Plural key with singular display and file ("pioneers" → "pioneer"). It keeps root
			// false like the other plural nouns.
			d.Add("pioneers", new Dictionary<string, object>() { { "file", "pioneer" }, { "display", "pioneer" }, { "definition", "A person who is the first to do something or the first to live in a place." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("frontier", new Dictionary<string, object>() { { "file", "frontier" }, { "display", "frontier" }, { "definition", "The edge of a country where only a few people live." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			// The plural applies inside a phrase too: "cattle ranches" becomes display "cattle
			// ranch" and file "cattleranch", with root false.
			d.Add("cattle ranches", new Dictionary<string, object>() { { "file", "cattleranch" }, { "display", "cattle ranch" }, { "definition", "A place where cows are raised." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("wheat farms", new Dictionary<string, object>() { { "file", "wheatfarm" }, { "display", "wheat farm" }, { "definition", "A place where wheat is grown. Wheat is used to make bread." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
			d.Add("spread", new Dictionary<string, object>() { { "file", "spread" }, { "display", "spread" }, { "definition", "To move out over a large area. " }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("space", new Dictionary<string, object>() { { "file", "space" }, { "display", "space" }, { "definition", "Space is an empty area. The area beyond the earth’s atmosphere where the planets and stars are is also called space, or outer space." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
		}
		/// <summary>
		/// Adds the DS2013 entries to d. Its "germs" key is also added by the DS2014 method with
		/// the same values, so these two sets cannot share one dictionary either.
		/// </summary>
		static void GetGlossaryWordsForDS2013(Dictionary<string, object> d)
		{
			d.Add("immunize", new Dictionary<string, object>() { { "file", "immunize" }, { "display", "immunize" }, { "definition", "To protect you from disease by putting a small amount of germs into your body. A doctor might give you a shot to immunize you." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", true } });
			// This "shot" entry has icon true. The "shots" entry in DS2014 uses the same file and
			// definition with icon false, so icon belongs to each key, not to a file value.
			d.Add("shot", new Dictionary<string, object>() { { "file", "shot" }, { "display", "shot" }, { "definition", "Something a doctor puts in your body with a needle to keep you from getting sick. One kind of shot is an immunization shot." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
			d.Add("pretend", new Dictionary<string, object>() { { "file", "pretend" }, { "display", "pretend" }, { "definition", "To act like something is true or to use your imagination." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("secret", new Dictionary<string, object>() { { "file", "secret" }, { "display", "secret" }, { "definition", "Describes something that only a few people know." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("army", new Dictionary<string, object>() { { "file", "army" }, { "display", "army" }, { "definition", "A group that fights to protect something. In this article the army is in your body. It's an army of antibodies that fights germs." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("antibodies", new Dictionary<string, object>() { { "file", "antibodies" }, { "display", "antibodies" }, { "definition", "Are produced by the body's white blood cells to fight germs." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("germs", new Dictionary<string, object>() { { "file", "germ" }, { "display", "germ" }, { "definition", "A very small living thing that can make you sick." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			// Idioms are not always part "misc". This entry and "wipe them out" are verbs with an
			// idiom extra. Only this one sets root, because its key "jumps" is inflected from
			// display "jump", while "wipe them out" matches its display.
			d.Add("jumps into action", new Dictionary<string, object>() { { "file", "jumpintoaction" }, { "display", "jump into action" }, { "definition", "To quickly start working." }, { "part", "verb" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", true }, { "icon", false } });
			d.Add("under attack", new Dictionary<string, object>() { { "file", "underattack" }, { "display", "under attack" }, { "definition", "A phrase that means many people or things are trying to hurt you." }, { "part", "misc" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			d.Add("soldiers", new Dictionary<string, object>() { { "file", "soldier" }, { "display", "soldier" }, { "definition", "A person that fights to protect others." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			// The key "stores" maps to display "store" as a verb with root true. The definition
			// gives the verb sense, so the noun reading of "stores" in a text still resolves to
			// this entry.
			d.Add("stores", new Dictionary<string, object>() { { "file", "store" }, { "display", "store" }, { "definition", "To save extra things until you need them." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("prepared", new Dictionary<string, object>() { { "file", "prepare" }, { "display", "prepare" }, { "definition", "To get ready for something." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("wipe them out", new Dictionary<string, object>() { { "file", "wipethemout" }, { "display", "wipe them out" }, { "definition", "To get rid of something." }, { "part", "verb" }, { "extra", new Dictionary<string, object>() { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
			d.Add("notice", new Dictionary<string, object>() { { "file", "notice" }, { "display", "notice" }, { "definition", "To see, hear, or touch something." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
		}
		/// <summary>
		/// Adds the DS2014 entries to d. It repeats "spread" from DS2012 and "germs" from DS2013,
		/// and d already holding either of those keys makes Add throw at that point, leaving this
		/// set half-loaded.
		/// </summary>
		static void GetGlossaryWordsForDS2014(Dictionary<string, object> d)
		{
			d.Add("polio", new Dictionary<string, object>() { { "file", "polio" }, { "display", "polio" }, { "definition", "A disease that affects the nerves in the spine. Because of this disease, some people are never able to use certain muscles." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("smallpox", new Dictionary<string, object>() { { "file", "smallpox" }, { "display", "smallpox" }, { "definition", "A serious sickness that makes spots and marks on your skin." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("cure", new Dictionary<string, object>() { { "file", "cure" }, { "display", "cure" }, { "definition", "To make an illness go away." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("flu", new Dictionary<string, object>() { { "file", "flu" }, { "display", "flu" }, { "definition", "A sickness that makes you very tired and weak." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("pass", new Dictionary<string, object>() { { "file", "pass" }, { "display", "pass" }, { "definition", "to give to someone else" }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
			// This entry has the same key, file and part as the DS2012 "spread". The two can exist
			// only in separate dictionaries.
			d.Add("spread", new Dictionary<string, object>() { { "file", "spread" }, { "display", "spread" }, { "definition", "To move out over a large area." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("millions", new Dictionary<string, object>() { { "file", "millions" }, { "display", "millions" }, { "definition", "A very large number; more than thousands." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
			d.Add("problem", new Dictionary<string, object>() { { "file", "problem" }, { "display", "problem" }, { "definition", "Something that causes trouble." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("observed", new Dictionary<string, object>() { { "file", "observe" }, { "display", "observe" }, { "definition", "To watch closely." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			// The key "hypothesized" maps to display "hypothesize" with root true. The noun
			// "hypothesis" below is a separate entry; nothing links it to this verb.
			d.Add("hypothesized", new Dictionary<string, object>() { { "file", "hypothesize" }, { "display", "hypothesize" }, { "definition", "To make an educated guess." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("hypothesis", new Dictionary<string, object>() { { "file", "hypothesis" }, { "display", "hypothesis" }, { "definition", "A guess." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("twice", new Dictionary<string, object>() { { "file", "twice" }, { "display", "twice" }, { "definition", "Two times." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("predicted", new Dictionary<string, object>() { { "file", "predict" }, { "display", "predict" }, { "definition", "To guess what will happen." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("germs", new Dictionary<string, object>() { { "file", "germ" }, { "display", "germ" }, { "definition", "A very small living thing that can make you sick." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
			// Here part is "misc" but extra is null. Readers cannot assume every misc entry
			// carries an idiom or simile extra. Display also swaps the key's "their" for "an".
			d.Add("test their idea", new Dictionary<string, object>() { { "file", "testidea" }, { "display", "test an idea" }, { "definition", "A phrase that means you check to see if you were right." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
			d.Add("finally", new Dictionary<string, object>() { { "file", "finally" }, { "display", "finally" }, { "definition", "After a long time, or when something happens last." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
			// The file value carries a suffix not found in display. Code that needs the file has
			// to read "file" rather than derive it from display or the key.
			d.Add("scratched", new Dictionary<string, object>() { { "file", "scratchSTK" }, { "display", "scratch" }, { "definition", "To drag something sharp across a surface, like skin." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			d.Add("catching", new Dictionary<string, object>() { { "file", "catch" }, { "display", "catch" }, { "definition", "To get, especially a sickness." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
			// Plural key with singular display and file, sharing file and definition with the
			// DS2013 "shot" entry. Unlike that entry, icon is false here.
			d.Add("shots", new Dictionary<string, object>() { { "file", "shot" }, { "display", "shot" }, { "definition", "Something a doctor puts in your body with a needle to keep you from getting sick. One kind of shot is an immunization shot." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
		}

	}
}
