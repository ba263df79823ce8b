/*
 * Builds glossary entries for a group of reading passages: each static method takes a
 * caller-supplied dictionary and adds word entries to it. Each entry is keyed by the word or
 * phrase as it appears in the passage. Its value is a nested dictionary with the same seven keys:
 * file, display, definition, part, extra, root and icon. The methods share no state and can be
 * called in any order. Calling one twice on the same dictionary, or passing null, throws at its
 * first Add, because Dictionary.Add rejects an existing key and a null target cannot be
 * dereferenced.
 */
namespace Imagine.Activities.DecodableBooks
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using Imagine.Interface;
	public partial class GlossaryData
	{
		/// <summary>
		/// Adds twelve entries to d. The keys are the outer dictionary's lookup strings, and none
		/// of them repeats within this method, so one call on a dictionary without these keys
		/// succeeds. Any key already present, for example from an earlier call, makes Add throw
		/// ArgumentException, and entries added before that point stay in d.
		/// </summary>
		private static void GetGlossaryWordsForDS2039 (Dictionary<string, Object> d)
		{
			// Every value is typed Object, so readers must cast: root and icon hold boxed bools,
			// extra holds either a nested dictionary or null, and the rest hold strings. Here
			// extra carries empty type and detail strings, which is the pattern for entries with
			// no related word.
			d.Add ("superhero", new Dictionary<string,Object> {
				{ "file", "superhero" },
				{ "display", "superhero" },
				{ "definition", "A person who has special powers. " },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// One of the few entries in this file with icon set to true; the flag is stored as is,
			// and nothing here acts on it.
			d.Add ("villain", new Dictionary<string,Object> {
				{ "file", "villain" },
				{ "display", "villain" },
				{ "definition", "A person or thing that causes a lot of trouble." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("reality", new Dictionary<string,Object> {
				{ "file", "reality" },
				{ "display", "reality" },
				{ "definition", "Something that really happens and is not made up." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// An antonym entry puts the opposite word in detail, here "health", which has no entry
			// of its own in this method.
			d.Add ("illness", new Dictionary<string,Object> {
				{ "file", "illness" },
				{ "display", "illness" },
				{ "definition", "A time when a person is sick or has a disease." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","antonym" },{ "detail","health" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("cancer", new Dictionary<string,Object> {
				{ "file", "cancer" },
				{ "display", "cancer" },
				{ "definition", "A serious disease that can cause sickness or death." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("invade", new Dictionary<string,Object> {
				{ "file", "invade" },
				{ "display", "invade" },
				{ "definition", "To enter a place and try to take control of it." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// A synonym entry uses the same nested layout as an antonym, with type "synonym" and
			// the related word in detail.
			d.Add ("major", new Dictionary<string,Object> {
				{ "file", "major" },
				{ "display", "major" },
				{ "definition", "Important." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","synonym" },{ "detail","important" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The key keeps the passage's plural form "sidekicks", while file and display both use
			// "sidekick". So the lookup string, the asset name and the shown text can differ, and
			// root stays false even so.
			d.Add ("sidekicks", new Dictionary<string,Object> {
				{ "file", "sidekick" },
				{ "display", "sidekick" },
				{ "definition", "Someone who helps another person." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("weapon", new Dictionary<string,Object> {
				{ "file", "weapon" },
				{ "display", "weapon" },
				{ "definition", "Something used to fight with." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("imagination", new Dictionary<string,Object> {
				{ "file", "imagination" },
				{ "display", "imagination" },
				{ "definition", "Being able to make up a picture or idea in your mind." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("recovery", new Dictionary<string,Object> {
				{ "file", "recovery" },
				{ "display", "recovery" },
				{ "definition", "The time when a person who has been sick is getting better." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","synonym" },{ "detail","repair" }} },
				{ "root", false },
				{ "icon", false }
			});
			// Multi-word keys keep their spaces, while file joins the words into "legallyblind".
			// An entry can therefore be found by the spaced phrase, but its file name has no
			// spaces.
			d.Add ("legally blind", new Dictionary<string,Object> {
				{ "file", "legallyblind" },
				{ "display", "legally blind" },
				{ "definition", "When someone cannot see well, even while using eyeglasses." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","phrase" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("unpredictable", new Dictionary<string,Object> {
				{ "file", "unpredictable" },
				{ "display", "unpredictable" },
				{ "definition", "When someone acts or does something in a surprising way." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
		}
		/// <summary>
		/// Adds eleven entries to d. It follows the same layout and duplicate-key rule as the other
		/// methods in this class; none of its keys appears in the other methods shown here.
		/// </summary>
		private static void GetGlossaryWordsForDS2040 (Dictionary<string, Object> d)
		{
			d.Add ("playlist", new Dictionary<string,Object> {
				{ "file", "playlist" },
				{ "display", "playlist" },
				{ "definition", "A list of songs to play." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The file value "earbud" is singular, while both the key and display keep "earbuds".
			// The shown text is not always reduced to the file's form.
			d.Add ("earbuds", new Dictionary<string,Object> {
				{ "file", "earbud" },
				{ "display", "earbuds" },
				{ "definition", "A small earphone that can be placed in the ear." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("crank up", new Dictionary<string,Object> {
				{ "file", "crankup" },
				{ "display", "crank up" },
				{ "definition", "To turn the volume up." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("deaf", new Dictionary<string,Object> {
				{ "file", "deaf" },
				{ "display", "deaf" },
				{ "definition", "Unable to hear." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The part string is stored exactly as written, so this entry holds "Noun" while most
			// others hold "noun". A case-sensitive comparison on part treats the two as different
			// values.
			d.Add ("ability", new Dictionary<string,Object> {
				{ "file", "ability" },
				{ "display", "ability" },
				{ "definition", "Able to do something." },
				{ "part", "Noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("cochlear implant", new Dictionary<string,Object> {
				{ "file", "cochlearimplant" },
				{ "display", "cochlear implant" },
				{ "definition", "A small two-part instrument that is placed inside and outside the ear to help someone hear." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// Paired with the "internal" entry below: each names the other in detail as its
			// antonym, so the two point at each other. Both store part as "Adjective" with a
			// capital letter.
			d.Add ("external", new Dictionary<string,Object> {
				{ "file", "external" },
				{ "display", "external" },
				{ "definition", "Outside of something." },
				{ "part", "Adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","antonym" },{ "detail","internal" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("internal", new Dictionary<string,Object> {
				{ "file", "internal" },
				{ "display", "internal" },
				{ "definition", "Inside of something." },
				{ "part", "Adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","antonym" },{ "detail","external" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The key "speech therapists" is plural and contains a space, while file is
			// "speechtherapist" and display is the singular with its space.
			d.Add ("speech therapists", new Dictionary<string,Object> {
				{ "file", "speechtherapist" },
				{ "display", "speech therapist" },
				{ "definition", "A kind of teacher trained to help people with their speech." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("acquire", new Dictionary<string,Object> {
				{ "file", "acquire" },
				{ "display", "acquire" },
				{ "definition", "To learn a skill or to get something." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","synonym" },{ "detail","achieve" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("competition", new Dictionary<string,Object> {
				{ "file", "competition" },
				{ "display", "competition" },
				{ "definition", "A contest with others to see who is the best at something." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
		}
		/// <summary>
		/// Adds seven entries to d. This method sets root to true on two entries whose keys are
		/// inflected verbs, and uses part "misc" for a phrase.
		/// </summary>
		private static void GetGlossaryWordsForDS2041 (Dictionary<string, Object> d)
		{
			// The part value "misc" appears on phrase-type entries such as this one. This entry's
			// extra type is "phrase" with an empty detail.
			d.Add ("at rest", new Dictionary<string,Object> {
				{ "file", "atrest" },
				{ "display", "at rest" },
				{ "definition", "A phrase that means to be still." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, Object>{{ "type","phrase" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("state of motion", new Dictionary<string,Object> {
				{ "file", "stateofmotion" },
				{ "display", "state of motion" },
				{ "definition", "A phrase that means the speed and direction of something moving." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","phrase" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The key is the passage form "reacts"; file and display are the base form "react",
			// and root is true. Compare "sidekicks" above, which also differs from its file but
			// has root false, so root cannot be inferred from the key alone.
			d.Add ("reacts", new Dictionary<string,Object> {
				{ "file", "react" },
				{ "display", "react" },
				{ "definition", "To change because something else happens." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("accelerates", new Dictionary<string,Object> {
				{ "file", "accelerate" },
				{ "display", "accelerate" },
				{ "definition", "To go faster." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("abrupt", new Dictionary<string,Object> {
				{ "file", "abrupt" },
				{ "display", "abrupt" },
				{ "definition", "Sudden or unexpected." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("vehicle", new Dictionary<string,Object> {
				{ "file", "vehicle" },
				{ "display", "vehicle" },
				{ "definition", "A machine that carries people or things. A car is a type of vehicle." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// A phrase entry whose part is "noun" rather than "misc", so part and the extra type
			// are independent fields.
			d.Add ("outside force", new Dictionary<string,Object> {
				{ "file", "outsideforce" },
				{ "display", "outside force" },
				{ "definition", "Something separate from a person or object that makes the person or object change what they were doing." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","phrase" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
		}
		/// <summary>
		/// Adds six entries to d, two of them with icon set to true, and one idiom entry.
		/// </summary>
		private static void GetGlossaryWordsForDS2042 (Dictionary<string, Object> d)
		{
			// icon is true here, stored as a boxed bool like the root flag beside it.
			d.Add ("towering", new Dictionary<string,Object> {
				{ "file", "towering" },
				{ "display", "towering" },
				{ "definition", "Very tall." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("genius", new Dictionary<string,Object> {
				{ "file", "genius" },
				{ "display", "genius" },
				{ "definition", "A person who is very smart." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("attendant", new Dictionary<string,Object> {
				{ "file", "attendant" },
				{ "display", "attendant" },
				{ "definition", "A person who takes care of or helps customers." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("brochure", new Dictionary<string,Object> {
				{ "file", "brochure" },
				{ "display", "brochure" },
				{ "definition", "A small book that gives information about something." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", true }
			});
			// An antonym entry in the same shape as the others, with "calm" in detail.
			d.Add ("intense", new Dictionary<string,Object> {
				{ "file", "intense" },
				{ "display", "intense" },
				{ "definition", "Having a very strong effect." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","antonym" },{ "detail","calm" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The extra type "idiom" is one of the set used in this file, next to "", "antonym",
			// "synonym", "phrase", "simile" and "compound word". A reader that switches on type
			// must handle each of these strings.
			d.Add ("such a rush", new Dictionary<string,Object> {
				{ "file", "sucharush" },
				{ "display", "such a rush" },
				{ "definition", "An idiom that means a strong feeling of excitement." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, Object>{{ "type","idiom" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
		}
		/// <summary>
		/// Adds eight entries to d, including two root-true verb entries and two entries whose file
		/// differs from their key.
		/// </summary>
		private static void GetGlossaryWordsForDS2043 (Dictionary<string, Object> d)
		{
			d.Add ("space shuttle", new Dictionary<string,Object> {
				{ "file", "spaceshuttle" },
				{ "display", "space shuttle" },
				{ "definition", "A vehicle used to travel to and from space." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("fascinating", new Dictionary<string,Object> {
				{ "file", "fascinating" },
				{ "display", "fascinating" },
				{ "definition", "Very interesting." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// Here file is "head", but display keeps the passage's form "headed" and root is true.
			// Unlike "reacts", the shown text is the inflected form, not the file's form.
			d.Add ("headed", new Dictionary<string,Object> {
				{ "file", "head" },
				{ "display", "headed" },
				{ "definition", "To move in a certain direction." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("atmosphere", new Dictionary<string,Object> {
				{ "file", "atmosphere" },
				{ "display", "atmosphere" },
				{ "definition", "The mix of gases that surrounds a planet." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("range", new Dictionary<string,Object> {
				{ "file", "range" },
				{ "display", "range" },
				{ "definition", "The difference between the highest and lowest number in a group of numbers." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// Key "contains" maps to file and display "contain" with root true, the same shape as
			// "reacts" and "accelerates".
			d.Add ("contains", new Dictionary<string,Object> {
				{ "file", "contain" },
				{ "display", "contain" },
				{ "definition", "To hold or include something." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("rust", new Dictionary<string,Object> {
				{ "file", "rust" },
				{ "display", "rust" },
				{ "definition", "The reddish-brown matter that forms when some metals gets wet." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The plural key "asteroids" keeps a plural display but a singular file "asteroid",
			// the same split as "earbuds".
			d.Add ("asteroids", new Dictionary<string,Object> {
				{ "file", "asteroid" },
				{ "display", "asteroids" },
				{ "definition", "A rocky object that moves around the sun." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
		}
		/// <summary>
		/// Adds six entries to d; one sets icon to true, and one file name carries a numeric
		/// suffix.
		/// </summary>
		private static void GetGlossaryWordsForDS2044 (Dictionary<string, Object> d)
		{
			d.Add ("astronomer", new Dictionary<string,Object> {
				{ "file", "astronomer" },
				{ "display", "astronomer" },
				{ "definition", "A scientist who studies planets and stars." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("discovery", new Dictionary<string,Object> {
				{ "file", "discovery" },
				{ "display", "discovery" },
				{ "definition", "Something that you found or saw for the first time." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("orbit", new Dictionary<string,Object> {
				{ "file", "orbit" },
				{ "display", "orbit" },
				{ "definition", "To travel around a much larger object in a curved path." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The file value is "clear2", not the key "clear". Code that builds an asset name from
			// file gets this string, not the word.
			d.Add ("clear", new Dictionary<string,Object> {
				{ "file", "clear2" },
				{ "display", "clear" },
				{ "definition", "To make a place cleaner than it was before." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("dough", new Dictionary<string,Object> {
				{ "file", "dough" },
				{ "display", "dough" },
				{ "definition", "A mixture of flour and water that sticks together." },
				{ "part", "noun" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The part "adjective" is stored for a word the definition ties to its use in science;
			// only part and definition carry that meaning.
			d.Add ("dwarf", new Dictionary<string,Object> {
				{ "file", "dwarf" },
				{ "display", "dwarf" },
				{ "definition", "Used in science to describe something that is smaller than usual." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
		}
		/// <summary>
		/// Adds eight entries to d. Unlike the methods above, most entries here store null under
		/// extra instead of a nested dictionary, so readers must check for null before reading type
		/// or detail.
		/// </summary>
		private static void GetGlossaryWordsForDS3001 (Dictionary<string, Object> d)
		{
			// extra is null here, not a dictionary with empty strings. Reading extra["type"]
			// without a null check throws NullReferenceException, while the earlier empty-string
			// form does not.
			d.Add ("souvenirs", new Dictionary<string,Object> {
				{ "file", "souvenir" },
				{ "display", "souvenir" },
				{ "definition", "Something you buy or find to remind yourself of somewhere you visited." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("popular", new Dictionary<string,Object> {
				{ "file", "popular" },
				{ "display", "popular" },
				{ "definition", "Describes something that many people like." },
				{ "part", "adjective" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("cure", new Dictionary<string,Object> {
				{ "file", "cure" },
				{ "display", "cure" },
				{ "definition", "To make an illness go away." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("aquariums", new Dictionary<string,Object> {
				{ "file", "aquarium" },
				{ "display", "aquarium" },
				{ "definition", "A clear container with water inside where people keep fish as pets." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("decorations", new Dictionary<string,Object> {
				{ "file", "decoration" },
				{ "display", "decoration" },
				{ "definition", "Something you put on something else to make it pretty or attractive." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// Entries with a related word still use the nested dictionary in this method: type
			// "antonym" and detail "deep", next to null-extra entries.
			d.Add ("shallow", new Dictionary<string,Object> {
				{ "file", "shallow" },
				{ "display", "shallow" },
				{ "definition", "Describes something that does not go down very far." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","antonym" },{ "detail","deep" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("polluted", new Dictionary<string,Object> {
				{ "file", "polluted" },
				{ "display", "polluted" },
				{ "definition", "Describes something that is so dirty, it is dangerous to live in." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, Object>{{ "type","antonym" },{ "detail","clean" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The key "pollution" is distinct from "polluted" above, so both can be added to the
			// same dictionary without a duplicate-key error.
			d.Add ("pollution", new Dictionary<string,Object> {
				{ "file", "pollution" },
				{ "display", "pollution" },
				{ "definition", "Something that makes the environment too dirty to live in safely." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
		}
		/// <summary>
		/// Adds eleven entries to d. Three pairs of keys share one file name: hitchhike and
		/// hitchhiking, glides and glide, and the two spellings of the gourd name. Each form can
		/// then be looked up on its own while pointing to one asset.
		/// </summary>
		private static void GetGlossaryWordsForDS3002 (Dictionary<string, Object> d)
		{
			// The extra type "compound word" contains a space and is stored verbatim; root is
			// false for this base-form key.
			d.Add ("hitchhike", new Dictionary<string,Object> {
				{ "file", "hitchhike" },
				{ "display", "hitchhike" },
				{ "definition", "To travel places by getting free rides. Usually from passing cars. In this article seeds hitchhike by getting rides from animals." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","compound word" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// Same file, display, definition and extra as "hitchhike" above, but keyed by the
			// "-ing" form with root true. Editing one entry's definition does not change the
			// other, since each Add builds its own nested dictionaries.
			d.Add ("hitchhiking", new Dictionary<string,Object> {
				{ "file", "hitchhike" },
				{ "display", "hitchhike" },
				{ "definition", "To travel places by getting free rides. Usually from passing cars. In this article seeds hitchhike by getting rides from animals." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, Object>{{ "type","compound word" },{ "detail","" }} },
				{ "root", true },
				{ "icon", false }
			});
			// The file name drops the article, the space and the apostrophe: "wings like an
			// airplane's" becomes "wingslikeairplanes". The key and display keep the full phrase,
			// including the apostrophe.
			d.Add ("wings like an airplane's", new Dictionary<string,Object> {
				{ "file", "wingslikeairplanes" },
				{ "display", "wings like an airplane's" },
				{ "definition", "This simile explains that the wings on the seeds look and work a lot like an airplane's wings." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, Object>{{ "type","simile" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			// The inflected key "glides" has root true, while the "glide" entry that follows has
			// root false. Both share file and display "glide".
			d.Add ("glides", new Dictionary<string,Object> {
				{ "file", "glide" },
				{ "display", "glide" },
				{ "definition", "To move smoothly, quietly, or easily." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			// This entry and "glides" are separate keys, so both Adds succeed; the base form is
			// the one with root false.
			d.Add ("glide", new Dictionary<string,Object> {
				{ "file", "glide" },
				{ "display", "glide" },
				{ "definition", "To move smoothly, quietly, or easily." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// The file value keeps the capital A: "Asianclimbinggourd". Lookups that produce this
			// asset name are case-sensitive if they use ordinal comparison.
			d.Add ("Asian climbing gourd", new Dictionary<string,Object> {
				{ "file", "Asianclimbinggourd" },
				{ "display", "Asian climbing gourd" },
				{ "definition", "A plant that produces a round fruit with a hard shell." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// A lowercase copy of the entry above under its own key. With the default
			// case-sensitive comparer both keys coexist, but if d was built with a
			// case-insensitive comparer, this Add throws ArgumentException as a duplicate.
			d.Add ("asian climbing gourd", new Dictionary<string,Object> {
				{ "file", "Asianclimbinggourd" },
				{ "display", "Asian climbing gourd" },
				{ "definition", "A plant that produces a round fruit with a hard shell." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// A simile entry with part "misc", like the other simile in this method; its file
			// likewise omits the article "a".
			d.Add ("fly like a helicopter", new Dictionary<string,Object> {
				{ "file", "flylikehelicopter" },
				{ "display", "fly like a helicopter" },
				{ "definition", "This simile explains that when these seeds travel through the air, they move like a helicopter does." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, Object>{{ "type","simile" },{ "detail","" }} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("parachute", new Dictionary<string,Object> {
				{ "file", "parachute" },
				{ "display", "parachute" },
				{ "definition", "A piece of material worn on someone's back to help them land safely when jumping from a plane ." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// The definition ties the word to the article's meaning; extra is null, so no related
			// word is attached.
			d.Add ("current", new Dictionary<string,Object> {
				{ "file", "current" },
				{ "display", "current" },
				{ "definition", "In this article, current is the movement of water in a river, lake, or ocean." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("droppings", new Dictionary<string,Object> {
				{ "file", "droppings" },
				{ "display", "droppings" },
				{ "definition", "Solid waste from animals or birds." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
		}
	}
}
