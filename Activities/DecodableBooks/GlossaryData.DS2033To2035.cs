/*
 * Fills caller-supplied dictionaries with glossary entries for three decodable books, one static
 * method per book, each adding a fixed set of words to the dictionary it is given. Each key is the
 * word or phrase as written in the text, such as "evacuated" or "cargo ships". Each value is a
 * nested dictionary of boxed objects under the keys "file", "display", "definition", "part",
 * "extra", "root" and "icon". Readers must therefore cast each value back to string, bool or
 * dictionary. Dictionary.Add throws ArgumentException on a key already present, so each key may
 * appear only once per target dictionary.
 */
using System.Collections.Generic;

using QuaviTix;

#pragma warning disable 1591

namespace Imagine.Activities.DecodableBooks
{
    public partial class GlossaryData
    {
        /// <summary>
        /// Adds eighteen entries to the given dictionary, and nothing else. Because it uses Add,
        /// calling it twice on the same dictionary throws on the first key, "certain". A dictionary
        /// already filled by the DS2035 method also throws, on "influence", and one filled by the
        /// DS2034 method throws on "environment".
        /// </summary>
        private static void GetGlossaryWordsForDS2033(Dictionary<string, object> d)
        {
            // The "file" value need not equal the key or the display text; here it carries a "_2"
            // suffix while "display" stays "certain". When "extra" is not null, it is a two-key
            // dictionary of "type" and "detail". Here the detail names "particular", which has its
            // own entry in the DS2035 method with the same definition text.
            d.Add("certain", new Dictionary<string, object>() {
			{ "file", "certain_2" }, 
			{ "display", "certain" }, 
			{ "definition", "The thing or person you are talking about." }, 
			{ "part", "adjective" }, 
			{ "extra", new Dictionary<string, object>() {{ "type", "synonym" }, { "detail", "particular" }} }, 
			{ "root", false }, 
			{ "icon", false }});
            // Most entries set "extra" to null rather than omitting the key. Code reading it gets
            // null back from the indexer instead of a KeyNotFoundException, and must null-check
            // before casting to a dictionary.
            d.Add("event", new Dictionary<string, object>() {
			{ "file", "event_2" }, 
			{ "display", "event" }, 
			{ "definition", "Anything that happens, especially if it is important or interesting." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // The DS2035 method adds an identical "influence" entry. The two can coexist only
            // while the methods fill separate dictionaries.
            d.Add("influence", new Dictionary<string, object>() {
			{ "file", "influence" }, 
			{ "display", "influence" }, 
			{ "definition", "To help change the way someone feels, thinks, or acts without forcing them to change." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // The same entry, with the same key, is added again by the DS2034 method. Filling one
            // dictionary from both methods makes the second Add throw.
            d.Add("environment", new Dictionary<string, object>() {
			{ "file", "environment" }, 
			{ "display", "environment" }, 
			{ "definition", "Air, water, and land on Earth." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // The key is the plural form found in the text, while "file" and "display" hold the
            // singular "archaeologist". "root" stays false here even though the key is inflected,
            // so "root" does not simply mark every key that differs from its display form.
            d.Add("archaeologists", new Dictionary<string, object>() {
			{ "file", "archaeologist" }, 
			{ "display", "archaeologist" }, 
			{ "definition", "A scientist who studies how people lived a long time ago." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // An "extra" of type "antonym" uses the same two-key layout as a synonym; only the
            // "type" string differs, and "detail" holds the opposite word.
            d.Add("harsh", new Dictionary<string, object>() {
			{ "file", "harsh" }, 
			{ "display", "harsh" }, 
			{ "definition", "Describes something unkind or a place that is difficult to live in." }, 
			{ "part", "adjective" }, 
			{ "extra", new Dictionary<string, object>() {{ "type", "antonym" }, { "detail", "nice" }} }, 
			{ "root", false }, 
			{ "icon", false }});
            // Here "root" is true and the key "evacuated" differs from the display form
            // "evacuate". Compare "archaeologists" above, where the key also differs but "root" is
            // false.
            d.Add("evacuated", new Dictionary<string, object>() {
			{ "file", "evacuate" }, 
			{ "display", "evacuate" }, 
			{ "definition", "To leave a dangerous place and go to a safe place." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", true }, 
			{ "icon", false }});
            d.Add("belongings", new Dictionary<string, object>() {
			{ "file", "belongings" }, 
			{ "display", "belongings" }, 
			{ "definition", "The things someone owns or has, like clothes and tools." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("devastated", new Dictionary<string, object>() {
			{ "file", "devastated" }, 
			{ "display", "devastated" }, 
			{ "definition", "Describes someone who feels very shocked or sad." }, 
			{ "part", "adjective" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("desert", new Dictionary<string, object>() {
			{ "file", "desert" }, 
			{ "display", "desert" }, 
			{ "definition", "An area where not many plants can grow because there is not enough water." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("unexpected", new Dictionary<string, object>() {
			{ "file", "unexpected" }, 
			{ "display", "unexpected" }, 
			{ "definition", "Describes something that you didn't know would happen." }, 
			{ "part", "adjective" }, 
			{ "extra", new Dictionary<string, object>() {{ "type", "synonym" }, { "detail", "surprising" }} }, 
			{ "root", false }, 
			{ "icon", false }});
            // Another inflected key, "nutrients" with display "nutrient", that leaves "root"
            // false.
            d.Add("nutrients", new Dictionary<string, object>() {
			{ "file", "nutrient" }, 
			{ "display", "nutrient" }, 
			{ "definition", "A chemical or food that helps plants or animals grow." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("fertile", new Dictionary<string, object>() {
			{ "file", "fertile" }, 
			{ "display", "fertile" }, 
			{ "definition", "Describes land where lots of plants can grow." }, 
			{ "part", "adjective" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // The \" escapes put literal double-quote characters inside the definition string, so
            // the stored text is: Another way of saying "after a long time."
            d.Add("eventually", new Dictionary<string, object>() {
			{ "file", "eventually" }, 
			{ "display", "eventually" }, 
			{ "definition", "Another way of saying \"after a long time.\"" }, 
			{ "part", "adverb" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // "root" is true for the key "realized". The DS2035 method adds a separate "realize"
            // key with the same file, display and definition but "root" false, so the flag depends
            // on the key, not on the display word.
            d.Add("realized", new Dictionary<string, object>() {
			{ "file", "realize" }, 
			{ "display", "realize" }, 
			{ "definition", "To suddenly understand something." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", true }, 
			{ "icon", false }});
            // "celebrated" follows the same pattern as "realized": a past-tense key, base-form
            // file and display, and "root" true.
            d.Add("celebrated", new Dictionary<string, object>() {
			{ "file", "celebrate" }, 
			{ "display", "celebrate" }, 
			{ "definition", "To show that a day or event is important by doing something special or fun." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", true }, 
			{ "icon", false }});
            d.Add("agriculture", new Dictionary<string, object>() {
			{ "file", "agriculture" }, 
			{ "display", "agriculture" }, 
			{ "definition", "Things related to farming like raising animals and growing crops." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("prosperous", new Dictionary<string, object>() {
			{ "file", "prosperous" }, 
			{ "display", "prosperous" }, 
			{ "definition", "Describes someone that is successful and happy." }, 
			{ "part", "adjective" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
        }

        /// <summary>
        /// Adds fifteen entries for the second book. Its "environment" entry repeats the DS2033
        /// one, so the same restriction on sharing one target dictionary applies.
        /// </summary>
        private static void GetGlossaryWordsForDS2034(Dictionary<string, object> d)
        {
            // A present-participle key, "rustling", mapped to the base form "rustle" with "root"
            // true.
            d.Add("rustling", new Dictionary<string, object>() {
			{ "file", "rustle" }, 
			{ "display", "rustle" }, 
			{ "definition", "To make a small rubbing noise." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", true }, 
			{ "icon", false }});
            d.Add("reptile", new Dictionary<string, object>() {
			{ "file", "reptile" }, 
			{ "display", "reptile" }, 
			{ "definition", "A cold-blooded animal that usually has scales and lays eggs. Snakes, lizards, and crocodiles are all reptiles." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("species", new Dictionary<string, object>() {
			{ "file", "species" }, 
			{ "display", "species" }, 
			{ "definition", "Animals or plants that share the same characteristics." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("native", new Dictionary<string, object>() {
			{ "file", "native" }, 
			{ "display", "native" }, 
			{ "definition", "Describes something that grows or lives naturally in a specific area." }, 
			{ "part", "adjective" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // Keys may contain spaces. The "file" value drops the space ("cargoship") while
            // "display" keeps it and drops the plural.
            d.Add("cargo ships", new Dictionary<string, object>() {
			{ "file", "cargoship" }, 
			{ "display", "cargo ship" }, 
			{ "definition", "A large boat that carries supplies." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // An "extra" of type "compound word" carries an empty "detail". Unlike synonym and
            // antonym entries, no second word is attached.
            d.Add("stowaway", new Dictionary<string, object>() {
			{ "file", "stowaway" }, 
			{ "display", "stowaway" }, 
			{ "definition", "A person or thing that hides on something to ride for free." }, 
			{ "part", "noun" }, 
			{ "extra", new Dictionary<string, object>() {{ "type", "compound word" }, { "detail", "" }} }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("thrived", new Dictionary<string, object>() {
			{ "file", "thrive" }, 
			{ "display", "thrive" }, 
			{ "definition", "To become very strong and healthy." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", true }, 
			{ "icon", false }});
            // An exact copy of the DS2033 "environment" entry, including its key.
            d.Add("environment", new Dictionary<string, object>() {
			{ "file", "environment" }, 
			{ "display", "environment" }, 
			{ "definition", "Air, water, and land on Earth." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("population", new Dictionary<string, object>() {
			{ "file", "population" }, 
			{ "display", "population" }, 
			{ "definition", "All of the people living in an area, or all of a certain type of plant or animal living in an area." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // The plural key "predators" sets "root" true, while the plural "invaders" below
            // leaves it false. The flag is set per entry and cannot be derived from the key's
            // spelling.
            d.Add("predators", new Dictionary<string, object>() {
			{ "file", "predator" }, 
			{ "display", "predator" }, 
			{ "definition", "An animal that hunts and eats other animals." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", true }, 
			{ "icon", false }});
            d.Add("habitat", new Dictionary<string, object>() {
			{ "file", "habitat" }, 
			{ "display", "habitat" }, 
			{ "definition", "The home of a plant or animal in nature." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // "invaders" maps to "invader" with "root" false, the counterpart of the "predators"
            // case above.
            d.Add("invaders", new Dictionary<string, object>() {
			{ "file", "invader" }, 
			{ "display", "invader" }, 
			{ "definition", "Something that enters a place or country and tries to take control of it." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("extinct", new Dictionary<string, object>() {
			{ "file", "extinct" }, 
			{ "display", "extinct" }, 
			{ "definition", "Describes a type of plant or animal that has died and cannot be found on earth anymore." }, 
			{ "part", "adjective" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("endangered", new Dictionary<string, object>() {
			{ "file", "endangered" }, 
			{ "display", "endangered" }, 
			{ "definition", "Describes something that is in danger of disappearing. If an animal is endangered, it is dying off and could become extinct." }, 
			{ "part", "adjective" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // Every entry in these three methods sets "icon" to false.
            d.Add("enchanting", new Dictionary<string, object>() {
			{ "file", "enchanting" }, 
			{ "display", "enchanting" }, 
			{ "definition", "Very nice or pleasant." }, 
			{ "part", "adjective" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
        }

        /// <summary>
        /// Adds twenty-six entries for the third book, including several singular and plural pairs
        /// that each get their own key. The "influence" entry repeats the DS2033 one, so this
        /// method and that one must fill separate dictionaries.
        /// </summary>
        private static void GetGlossaryWordsForDS2035(Dictionary<string, object> d)
        {
            // Both "advertisements" and the next key, "advertisement", are added with identical
            // values. A lookup that keys on the exact text needs one entry per surface form.
            d.Add("advertisements", new Dictionary<string, object>() {
			{ "file", "advertisement" }, 
			{ "display", "advertisement" }, 
			{ "definition", "A picture, video, or set of words that tries to get you to buy or do something." }, 
			{ "part", "noun" }, 
			{ "extra", new Dictionary<string, object>() {{ "type", "synonym" }, { "detail", "ad" }} }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("advertisement", new Dictionary<string, object>() {
			{ "file", "advertisement" }, 
			{ "display", "advertisement" }, 
			{ "definition", "A picture, video, or set of words that tries to get you to buy or do something." }, 
			{ "part", "noun" }, 
			{ "extra", new Dictionary<string, object>() {{ "type", "synonym" }, { "detail", "ad" }} }, 
			{ "root", false }, 
			{ "icon", false }});
            // This "compound word" extra is written with a space after the opening brace. The
            // resulting dictionary is the same as the one in "stowaway".
            d.Add("billboards", new Dictionary<string, object>() {
			{ "file", "billboard" }, 
			{ "display", "billboard" }, 
			{ "definition", "A very large advertisement that is on a sign by the road." }, 
			{ "part", "noun" }, 
			{ "extra", new Dictionary<string, object>() { { "type", "compound word" }, { "detail", "" }} }, 
			{ "root", false }, 
			{ "icon", false }});
            // The key is lowercase but "file" and "display" are capitalized. With the default
            // string comparer, dictionary lookups are case-sensitive, so only the exact text
            // "internet" matches this key.
            d.Add("internet", new Dictionary<string, object>() {
			{ "file", "Internet" }, 
			{ "display", "Internet" }, 
			{ "definition", "A computer system that people all over the world can use to share information." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // Like "certain", the file name carries a "_2" suffix, and the "extra" lists the
            // synonym "ordinary".
            d.Add("average", new Dictionary<string, object>() {
			{ "file", "average_2" }, 
			{ "display", "average" }, 
			{ "definition", "About the same as everyone else." }, 
			{ "part", "adjective" }, 
			{ "extra", new Dictionary<string, object>() {{ "type", "synonym" }, { "detail", "ordinary" }} }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("advertisers", new Dictionary<string, object>() {
			{ "file", "advertiser" }, 
			{ "display", "advertiser" }, 
			{ "definition", "Someone who uses words, pictures, or videos to get you to buy something." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("goal", new Dictionary<string, object>() {
			{ "file", "goal" }, 
			{ "display", "goal" }, 
			{ "definition", "Something you want and are trying to get." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // In a C# string literal, \' is just an apostrophe, so the key is the possessive
            // "competitors'" with a trailing apostrophe. It maps to the plain singular
            // "competitor".
            d.Add("competitors\'", new Dictionary<string, object>() {
			{ "file", "competitor" }, 
			{ "display", "competitor" }, 
			{ "definition", "When two companies sell the same kinds of things (usually called products), they are competitors." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("products", new Dictionary<string, object>() {
			{ "file", "product" }, 
			{ "display", "product" }, 
			{ "definition", "Something that is grown or made so it can be sold." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // Singular twin of "products" above, with the same file, display and definition.
            d.Add("product", new Dictionary<string, object>() {
			{ "file", "product" }, 
			{ "display", "product" }, 
			{ "definition", "Something that is grown or made so it can be sold." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("convince", new Dictionary<string, object>() {
			{ "file", "convince" }, 
			{ "display", "convince" }, 
			{ "definition", "To get someone to believe you or do what you want." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("method", new Dictionary<string, object>() {
			{ "file", "method" }, 
			{ "display", "method" }, 
			{ "definition", "A planned way to do something." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // Plural twin of "method" just above. Both keys resolve to the same file and display.
            d.Add("methods", new Dictionary<string, object>() {
			{ "file", "method" }, 
			{ "display", "method" }, 
			{ "definition", "A planned way to do something." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // A multi-word idiom. "part" is "misc" rather than a word class, the "extra" type is
            // "idiom" with an empty detail, and "file" drops the spaces and the word "your".
            d.Add("grabs your attention", new Dictionary<string, object>() {
			{ "file", "grabsattention" }, 
			{ "display", "grabs your attention" }, 
			{ "definition", "To make you look at or pay attention to something because it is so interesting." }, 
			{ "part", "misc" }, 
			{ "extra", new Dictionary<string, object>() {{ "type", "idiom" }, { "detail", "" }} }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("entice", new Dictionary<string, object>() {
			{ "file", "entice" }, 
			{ "display", "entice" }, 
			{ "definition", "To talk someone into doing something by offering them something they want." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("receive", new Dictionary<string, object>() {
			{ "file", "receive" }, 
			{ "display", "receive" }, 
			{ "definition", "To take something that has been given to you." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // Shares its definition text with "certain" in the DS2033 method, which names
            // "particular" as its synonym. This entry itself has a null "extra".
            d.Add("particular", new Dictionary<string, object>() {
			{ "file", "particular" }, 
			{ "display", "particular" }, 
			{ "definition", "The thing or person you are talking about." }, 
			{ "part", "adjective" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // An entry can set both a non-null "extra" (a synonym, "buy") and "root" true; the two
            // fields are independent.
            d.Add("purchased", new Dictionary<string, object>() {
			{ "file", "purchase" }, 
			{ "display", "purchase" }, 
			{ "definition", "To give someone money in trade for a product." }, 
			{ "part", "verb" }, 
			{ "extra", new Dictionary<string, object>() {{ "type", "synonym" }, { "detail", "buy" }} }, 
			{ "root", true }, 
			{ "icon", false }});
            d.Add("celebrity", new Dictionary<string, object>() {
			{ "file", "celebrity" }, 
			{ "display", "celebrity" }, 
			{ "definition", "Someone who is famous." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // Plural form of "celebrity", with the irregular spelling "celebrities" as its own key
            // and the same values as the singular entry.
            d.Add("celebrities", new Dictionary<string, object>() {
			{ "file", "celebrity" }, 
			{ "display", "celebrity" }, 
			{ "definition", "Someone who is famous." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("strategies", new Dictionary<string, object>() {
			{ "file", "strategy" }, 
			{ "display", "strategy" }, 
			{ "definition", "A plan for reaching a goal." }, 
			{ "part", "noun" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // Same word as the DS2033 "realized" entry but keyed by the base form, with "root"
            // false instead of true.
            d.Add("realize", new Dictionary<string, object>() {
			{ "file", "realize" }, 
			{ "display", "realize" }, 
			{ "definition", "To suddenly understand something." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("analyze", new Dictionary<string, object>() {
			{ "file", "analyze" }, 
			{ "display", "analyze" }, 
			{ "definition", "To study something very carefully, so you can understand it or see what it is made of." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            d.Add("identify", new Dictionary<string, object>() {
			{ "file", "identify" }, 
			{ "display", "identify" }, 
			{ "definition", "To tell what something is or who someone is." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // Identical to the DS2033 "influence" entry, key included.
            d.Add("influence", new Dictionary<string, object>() {
			{ "file", "influence" }, 
			{ "display", "influence" }, 
			{ "definition", "To help change the way someone feels, thinks, or acts without forcing them to change." }, 
			{ "part", "verb" }, 
			{ "extra", null }, 
			{ "root", false }, 
			{ "icon", false }});
            // The \' in the definition is a plain apostrophe, so the text reads "can't". The
            // antonym extra gives "dangerous".
            d.Add("harmless", new Dictionary<string, object>() {
			{ "file", "harmless" }, 
			{ "display", "harmless" }, 
			{ "definition", "Describes something that can\'t hurt you." }, 
			{ "part", "adjective" }, 
			{ "extra", new Dictionary<string, object>() {{ "type", "antonym" }, { "detail", "dangerous" }} }, 
			{ "root", false }, 
			{ "icon", false }});
        }
    }
}
