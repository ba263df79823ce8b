/*
 * Adds glossary entries for another set of words to the dictionary it is given. The entries use
 * the same seven-field shape, and Dictionary.Add throws if any key is already present. Two keys
 * differ only in case, and both are kept.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks
{
	public partial class GlossaryData
	{
		private static void GetGlossaryWordsForDS2023 (Dictionary<string, object> d)
		{
			// The key and display keep 'ñ' while the file is 'pinata'. String keys are compared
			// ordinally, so 'pinata', or an 'n' followed by a combining tilde, would not find this
			// entry.
			d.Add ("piñata", new Dictionary<string, object> () {
				{ "file", "pinata" },
				{ "display", "piñata" },
				{ "definition", "A decorated container that is filled with candy and gifts and is usually hung up at a party." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("hollow", new Dictionary<string, object> () {
				{ "file", "hollow" },
				{ "display", "hollow" },
				{ "definition", "Describes something that is empty inside." },
				{ "part", "adjective" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// This extra is an antonym, so its detail is a word of opposite meaning. In 'probably'
			// below, the extra is a synonym instead.
			d.Add ("inexpensive", new Dictionary<string, object> () {
				{ "file", "inexpensive" },
				{ "display", "inexpensive" },
				{ "definition", "Describes something that doesn't cost a lot of money." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, object> () {
					{ "type", "antonym" },
					{ "detail", "expensive" }
				} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("decorate", new Dictionary<string, object> () {
				{ "file", "decorate" },
				{ "display", "decorate" },
				{ "definition", "To make something more beautiful by adding pretty things to it." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("probably", new Dictionary<string, object> () {
				{ "file", "probably" },
				{ "display", "probably" },
				{ "definition", "Describes something that is very likely to happen or be true." },
				{ "part", "adverb" },
				{ "extra", new Dictionary<string, object> () {
					{ "type", "synonym" },
					{ "detail", "likely" }
				} },
				{ "root", false },
				{ "icon", false }
			});
			// The key 'scrambling' maps to the base 'scramble' with root true.
			d.Add ("scrambling", new Dictionary<string, object> () {
				{ "file", "scramble" },
				{ "display", "scramble" },
				{ "definition", "To move or do something quickly, especially when in a hurry." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("popular", new Dictionary<string, object> () {
				{ "file", "popular" },
				{ "display", "popular" },
				{ "definition", "Describes something that many people like." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, object> () {
					{ "type", "antonym" },
					{ "detail", "unpopular" }
				} },
				{ "root", false },
				{ "icon", false }
			});
			// 'Mexico' and 'mexico' are both added because the default comparer is case-sensitive,
			// and they hold identical fields. The file keeps the capital M, unlike every other
			// file value in this method.
			d.Add ("Mexico", new Dictionary<string, object> () {
				{ "file", "Mexico" },
				{ "display", "Mexico" },
				{ "definition", "A country in North America; south of the USA." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// This copies the entry above under the lowercase key. With a case-insensitive
			// comparer on d, this second Add would throw ArgumentException.
			d.Add ("mexico", new Dictionary<string, object> () {
				{ "file", "Mexico" },
				{ "display", "Mexico" },
				{ "definition", "A country in North America; south of the USA." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});

		}
	}
}
