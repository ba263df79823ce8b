/*
 * Adds another group of glossary entries to the given dictionary in the same seven-field shape,
 * and an isFindWord flag decides whether one extra phrase entry is included. With isFindWord false
 * the method adds 19 keys; with it true it adds 20. Several keys are multi-word phrases, and two
 * different keys share the file 'breakrecord'.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks
{
	public partial class GlossaryData
	{
		/// <summary>
		/// isFindWord guards only the 'put the finishing touches' Add, and every other entry is
		/// added either way.
		/// </summary>
		private static void GetGlossaryWordsForDS2025 (Dictionary<string, object> d, bool isFindWord)
		{
			d.Add ("table", new Dictionary<string, object> () {
				{ "file", "table" },
				{ "display", "table" },
				{ "definition", "A list of numbers or information that is arranged in rows and columns." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// The key puts the words in a different order from the display 'break a record'. part
			// is 'misc' and extra gives the type 'idiom'. This entry and the next are separate
			// keys with equal fields, so either phrase leads to the same file 'breakrecord'.
			d.Add ("record to break", new Dictionary<string, object> () {
				{ "file", "breakrecord" },
				{ "display", "break a record" },
				{ "definition", "To do something better or longer than anyone ever has." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, object> () {
					{ "type", "idiom" },
					{ "detail", "" }
				} },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("breaking any records", new Dictionary<string, object> () {
				{ "file", "breakrecord" },
				{ "display", "break a record" },
				{ "definition", "To do something better or longer than anyone ever has." },
				{ "part", "misc" },
				{ "extra", new Dictionary<string, object> () {
					{ "type", "idiom" },
					{ "detail", "" }
				} },
				{ "root", true },
				{ "icon", false }
			});
			// This synonym extra sits on an adjective. The same shape appears on the verbs
			// 'explained' and 'protested' below.
			d.Add ("gross", new Dictionary<string, object> () {
				{ "file", "gross" },
				{ "display", "gross" },
				{ "definition", "Describes something that looks or tastes bad." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, object> () {
					{ "type", "synonym" },
					{ "detail", "disgusting" }
				} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("squirmed", new Dictionary<string, object> () {
				{ "file", "squirm" },
				{ "display", "squirm" },
				{ "definition", "To twist your body from side to side because you are uncomfortable or want to get free from something." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			// The key 'poring' maps to the base 'pore' with root true.
			d.Add ("poring", new Dictionary<string, object> () {
				{ "file", "pore" },
				{ "display", "pore" },
				{ "definition", "To look carefully at lots of papers without getting tired." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("suggested", new Dictionary<string, object> () {
				{ "file", "suggest" },
				{ "display", "suggest" },
				{ "definition", "To give an idea for others to think about." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("stopwatch", new Dictionary<string, object> () {
				{ "file", "stopwatch" },
				{ "display", "stopwatch" },
				{ "definition", "A watch that has a timer on it." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("explained", new Dictionary<string, object> () {
				{ "file", "explain" },
				{ "display", "explain" },
				{ "definition", "To say something in a way that is easy to understand." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, object> () {
					{ "type", "synonym" },
					{ "detail", "clarify" }
				} },
				{ "root", true },
				{ "icon", false }
			});
			// 'column' and 'columns' hold equal fields, with root false and icon true for both.
			d.Add ("column", new Dictionary<string, object> () {
				{ "file", "column" },
				{ "display", "column" },
				{ "definition", "A line of numbers or words written under each other from top to bottom on a page." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("columns", new Dictionary<string, object> () {
				{ "file", "column" },
				{ "display", "column" },
				{ "definition", "A line of numbers or words written under each other from top to bottom on a page." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// This phrase entry is added whatever isFindWord is, with root false.
			d.Add ("finishing touches", new Dictionary<string, object> () {
				{ "file", "finishtouch" },
				{ "display", "finishing touch" },
				{ "definition", "The last thing that needs to be done before something is finished or perfect." },
				{ "part", "misc" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// The longer phrase is added only when isFindWord is true. It shares file
			// 'finishtouch' with 'finishing touches' but sets root true. For example, with
			// isFindWord false, a lookup of 'put the finishing touches' finds no key, while
			// 'finishing touches' still does.
			if (isFindWord) {
				d.Add ("put the finishing touches", new Dictionary<string, object> () {
					{ "file", "finishtouch" },
					{ "display", "finishing touch" },
					{ "definition", "The last thing that needs to be done before something is finished or perfect." },
					{ "part", "misc" },
					{ "extra", null },
					{ "root", true },
					{ "icon", false }
				});
			}
			d.Add ("miserably", new Dictionary<string, object> () {
				{ "file", "miserably" },
				{ "display", "miserably" },
				{ "definition", "Poorly and unhappily." },
				{ "part", "adverb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// The key 'forfeited' maps to the base 'forfeit' with root true.
			d.Add ("forfeited", new Dictionary<string, object> () {
				{ "file", "forfeit" },
				{ "display", "forfeit" },
				{ "definition", "To give up." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("protested", new Dictionary<string, object> () {
				{ "file", "protest" },
				{ "display", "protest" },
				{ "definition", "To say that you really disagree with something." },
				{ "part", "verb" },
				{ "extra", new Dictionary<string, object> () {
					{ "type", "synonym" },
					{ "detail", "object" }
				} },
				{ "root", true },
				{ "icon", false }
			});
			// This is the only root-true entry in this method with icon true.
			d.Add ("balancing", new Dictionary<string, object> () {
				{ "file", "balance" },
				{ "display", "balance" },
				{ "definition", "To keep something in place without it falling over." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", true }
			});
			d.Add ("bored", new Dictionary<string, object> () {
				{ "file", "bored" },
				{ "display", "bored" },
				{ "definition", "Tired and impatient because you do not think something is very interesting." },
				{ "part", "adjective" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("gasped", new Dictionary<string, object> () {
				{ "file", "gasp" },
				{ "display", "gasp" },
				{ "definition", "To take a quick, short breath in when you are surprised." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			// This is the last Add. The method returns with d holding 19 or 20 new keys, depending
			// on isFindWord.
			d.Add ("exploded", new Dictionary<string, object> () {
				{ "file", "explode" },
				{ "display", "explode" },
				{ "definition", "To burst into small pieces, usually with a loud noise." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
		}

	}
}
