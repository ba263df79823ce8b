/*
 * Adds a further group of glossary entries to the given dictionary, each keyed by its text form
 * and holding file, display, definition, part, extra, root and icon. Several keys are plural or
 * inflected forms that repeat the definition of a base-form entry. 'celebrate' is also added by
 * the DS2022 method, so those two methods cannot both fill one dictionary without Add throwing
 * ArgumentException.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks
{
	public partial class GlossaryData
	{
		private static void GetGlossaryWordsForDS2024 (Dictionary<string, object> d)
		{
			// The antonym extra is a nested dictionary with type and detail. This is the only
			// entry in this method whose extra is not null.
			d.Add ("religious", new Dictionary<string, object> () {
				{ "file", "religious" },
				{ "display", "religious" },
				{ "definition", "Having to do with a belief in a god or gods." },
				{ "part", "adjective" },
				{ "extra", new Dictionary<string, object> () {
					{ "type", "antonym" },
					{ "detail", "nonreligious" }
				} },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("national", new Dictionary<string, object> () {
				{ "file", "national" },
				{ "display", "national" },
				{ "definition", "Having to do with the whole country." },
				{ "part", "adjective" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("culture", new Dictionary<string, object> () {
				{ "file", "culture" },
				{ "display", "culture" },
				{ "definition", "The beliefs, art, food, and way of life of a group of people." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// The plural key maps to file and display 'celebration' with root false.
			d.Add ("celebrations", new Dictionary<string, object> () {
				{ "file", "celebration" },
				{ "display", "celebration" },
				{ "definition", "A very special party or event." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("festival", new Dictionary<string, object> () {
				{ "file", "festival" },
				{ "display", "festival" },
				{ "definition", "A special event when many people gather together to celebrate something; sometimes called a fiesta." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// The key 'pressed' maps to the base 'press' and is flagged root true.
			d.Add ("pressed", new Dictionary<string, object> () {
				{ "file", "press" },
				{ "display", "press" },
				{ "definition", "To push against something." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("husk", new Dictionary<string, object> () {
				{ "file", "husk" },
				{ "display", "husk" },
				{ "definition", "The outside covering of corn or some grains." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("equator", new Dictionary<string, object> () {
				{ "file", "equator" },
				{ "display", "equator" },
				{ "definition", "An imaginary line that runs east to west around the center of the earth." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// 'continent' and 'continents' carry equal fields, including root false for both,
			// unlike 'celebrate' and 'celebrates' below. Keep both copies in step when editing the
			// definition.
			d.Add ("continent", new Dictionary<string, object> () {
				{ "file", "continent" },
				{ "display", "continent" },
				{ "definition", "One of seven large bodies of land on the earth. These areas are separated from each other by water." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("continents", new Dictionary<string, object> () {
				{ "file", "continent" },
				{ "display", "continent" },
				{ "definition", "One of seven large bodies of land on the earth. These areas are separated from each other by water." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			d.Add ("rhythm", new Dictionary<string, object> () {
				{ "file", "rhythm" },
				{ "display", "rhythm" },
				{ "definition", "A beat or sound that is repeated in a pattern." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// The key is a two-word phrase, so only a lookup of exactly 'prime meridian' finds it.
			// Its file is 'primeridian', which is not the display text with the space removed.
			d.Add ("prime meridian", new Dictionary<string, object> () {
				{ "file", "primeridian" },
				{ "display", "prime meridian" },
				{ "definition", "An imaginary line that runs north to south around the center of the earth." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// The fields are identical to the 'celebrate' entry in GetGlossaryWordsForDS2022. Add
			// throws ArgumentException if that method has already filled this dictionary.
			d.Add ("celebrate", new Dictionary<string, object> () {
				{ "file", "celebrate" },
				{ "display", "celebrate" },
				{ "definition", "To show that a day or event is important by doing something special or fun." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			// 'celebrates' shares file, display and definition with 'celebrate' above but sets
			// root true.
			d.Add ("celebrates", new Dictionary<string, object> () {
				{ "file", "celebrate" },
				{ "display", "celebrate" },
				{ "definition", "To show that a day or event is important by doing something special or fun." },
				{ "part", "verb" },
				{ "extra", null },
				{ "root", true },
				{ "icon", false }
			});
			d.Add ("greenery", new Dictionary<string, object> () {
				{ "file", "greenery" },
				{ "display", "greenery" },
				{ "definition", "Green leaves and plants." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", true }
			});
			// The plural key maps to the singular 'relative' with root false, as does 'traditions'
			// below.
			d.Add ("relatives", new Dictionary<string, object> () {
				{ "file", "relative" },
				{ "display", "relative" },
				{ "definition", "A person from the same family." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
			d.Add ("traditions", new Dictionary<string, object> () {
				{ "file", "tradition" },
				{ "display", "tradition" },
				{ "definition", "A way of doing things that has been done for a long time." },
				{ "part", "noun" },
				{ "extra", null },
				{ "root", false },
				{ "icon", false }
			});
		}

	}
}
