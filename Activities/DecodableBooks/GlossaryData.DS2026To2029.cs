/*
 * Builds glossary entries for four word lists, one private static method per list, each adding
 * entries to a Dictionary<string, object> supplied by the caller. Each key is a word exactly as it
 * may appear in text, including plurals, inflected verbs, multi-word phrases and capitalised
 * names. Each value is a newly built nested dictionary with the same seven keys: file, display,
 * definition, part, extra, root and icon. Several forms of one word share an entry by repeating
 * the same file, display and definition values under different keys. The methods only add entries
 * and return nothing, so the dictionary passed in is their only output, and the caller decides
 * which lists end up in one dictionary.
 */
using System.Collections.Generic;
using Imagine;

namespace Imagine.Activities.DecodableBooks
{
    public partial class GlossaryData
    {
        /// <summary>
        /// Adds the DS2026 list: language names, survey and data terms, and graph and chart words.
        /// Every key must be absent from the dictionary passed in, because Dictionary.Add throws
        /// ArgumentException on a duplicate key, and entries added before the throw stay in place.
        /// A dictionary already filled by GetGlossaryWordsForDS2029 holds "collect" and "organize",
        /// so calling this method on it throws at the "collect" line after "survey" through
        /// "vietnamese" have been added.
        /// </summary>
        private static void GetGlossaryWordsForDS2026(Dictionary<string, object> d)
        {
            // Every entry follows this shape. file is a lowercase string without spaces. display
            // keeps the base form with its capitals and spaces. part is a part-of-speech string.
            // extra is null or a nested dictionary. root and icon are boxed bools. Code that reads
            // these values must unbox root and icon as bool and check extra for null before
            // casting it to a dictionary.
            d.Add("survey", new Dictionary<string, object> { { "file", "survey" }, { "display", "survey" }, { "definition", "A set of questions you ask lots of people because you need information about them." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The capitalised and lowercase forms go in as two keys, "Spanish" and "spanish". This
            // works only if the dictionary passed in compares keys case-sensitively, as the
            // default string comparer does; with a case-insensitive comparer the second Add would
            // throw. Each key gets its own dictionary instance with equal contents, so changing
            // one entry's values after loading leaves the other unchanged.
            d.Add("Spanish", new Dictionary<string, object> { { "file", "spanish" }, { "display", "Spanish" }, { "definition", "A language that comes from Spain." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("spanish", new Dictionary<string, object> { { "file", "spanish" }, { "display", "Spanish" }, { "definition", "A language that comes from Spain." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("Vietnamese", new Dictionary<string, object> { { "file", "vietnamese" }, { "display", "Vietnamese" }, { "definition", "A language that comes from Vietnam." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("vietnamese", new Dictionary<string, object> { { "file", "vietnamese" }, { "display", "Vietnamese" }, { "definition", "A language that comes from Vietnam." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // When extra is not null, it holds a type (synonym or antonym) and a detail word; a
            // lookup of "collect" here gives type synonym and detail gather.
            // GetGlossaryWordsForDS2029 adds "collect" with extra set to null, so the result for
            // this key depends on which method filled the dictionary.
            d.Add("collect", new Dictionary<string, object> { { "file", "collect" }, { "display", "collect" }, { "definition", "To gather information or things." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "gather" } } }, { "root", false }, { "icon", false } });
            d.Add("data", new Dictionary<string, object> { { "file", "data" }, { "display", "data" }, { "definition", "Information gathered in a survey." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Multi-word keys are allowed. The key keeps the plural "tally marks", display holds
            // the singular "tally mark", and file drops both the space and the plural, giving
            // "tallymark".
            d.Add("tally marks", new Dictionary<string, object> { { "file", "tallymark" }, { "display", "tally mark" }, { "definition", "A symbol used to keep track of numbers." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // type is not always synonym: this entry and its two inflected forms below carry
            // antonym, with detail contrast.
            d.Add("compare", new Dictionary<string, object> { { "file", "compare" }, { "display", "compare" }, { "definition", "To see how two things are the same or different." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "contrast" } } }, { "root", false }, { "icon", false } });
            // compares and compared repeat the compare entry but set root to true. In all four
            // methods, root is true only on verb entries whose key is an inflected form of the
            // display word (compares, represents, hatching, assigned and the like). Plural nouns
            // such as "bar graphs" and "tables" keep root false, even though their key also
            // differs from display.
            d.Add("compares", new Dictionary<string, object> { { "file", "compare" }, { "display", "compare" }, { "definition", "To see how two things are the same or different." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "contrast" } } }, { "root", true }, { "icon", false } });
            d.Add("compared", new Dictionary<string, object> { { "file", "compare" }, { "display", "compare" }, { "definition", "To see how two things are the same or different." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "contrast" } } }, { "root", true }, { "icon", false } });
            // The singular and plural keys repeat identical values, so a lookup of either "bar
            // graph" or "bar graphs" gives file bargraph and display "bar graph". Across the four
            // methods, icon is true for the language names, the graph, chart, column, tally mark
            // and percentage entries, binoculars and hatching, and false for every other entry.
            d.Add("bar graph", new Dictionary<string, object> { { "file", "bargraph" }, { "display", "bar graph" }, { "definition", "A graph that shows rectangles or bars that are drawn in different lengths to show different amounts." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("bar graphs", new Dictionary<string, object> { { "file", "bargraph" }, { "display", "bar graph" }, { "definition", "A graph that shows rectangles or bars that are drawn in different lengths to show different amounts." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("graph", new Dictionary<string, object> { { "file", "graph" }, { "display", "graph" }, { "definition", "A drawing that compares information." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("organize", new Dictionary<string, object> { { "file", "organize" }, { "display", "organize" }, { "definition", "To put something in order." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("table", new Dictionary<string, object> { { "file", "table" }, { "display", "table" }, { "definition", "A list of numbers or information that is arranged in rows and columns." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("tables", new Dictionary<string, object> { { "file", "table" }, { "display", "table" }, { "definition", "A list of numbers or information that is arranged in rows and columns." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("column", new Dictionary<string, object> { { "file", "column" }, { "display", "column" }, { "definition", "A line of numbers or words written under each other from top to bottom on a page." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("columns", new Dictionary<string, object> { { "file", "column" }, { "display", "column" }, { "definition", "A line of numbers or words written under each other from top to bottom on a page." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("Russian", new Dictionary<string, object> { { "file", "russian" }, { "display", "Russian" }, { "definition", "A language that comes from Russia." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("russian", new Dictionary<string, object> { { "file", "russian" }, { "display", "Russian" }, { "definition", "A language that comes from Russia." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("common", new Dictionary<string, object> { { "file", "common" }, { "display", "common" }, { "definition", "Describes something that happens often." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("pie chart", new Dictionary<string, object> { { "file", "piechart" }, { "display", "pie chart" }, { "definition", "A type of graph that looks like a circle divided into parts to show how each part compares to the other parts." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("pie charts", new Dictionary<string, object> { { "file", "piechart" }, { "display", "pie chart" }, { "definition", "A type of graph that looks like a circle divided into parts to show how each part compares to the other parts." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // Only the plural key percentages is added here, with no singular "percentage" key, so
            // a lookup of the singular finds nothing. The % at the end of the definition is stored
            // as an ordinary character in the string.
            d.Add("percentages", new Dictionary<string, object> { { "file", "percentage" }, { "display", "percentage" }, { "definition", "One part of a whole. The whole equals 100. A percentage is shown using this symbol: %" }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("Korean", new Dictionary<string, object> { { "file", "korean" }, { "display", "Korean" }, { "definition", "A language that comes from Korea." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("korean", new Dictionary<string, object> { { "file", "korean" }, { "display", "Korean" }, { "definition", "A language that comes from Korea." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("Tagalog", new Dictionary<string, object> { { "file", "tagalog" }, { "display", "Tagalog" }, { "definition", "A language that comes from the Philippines." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("tagalog", new Dictionary<string, object> { { "file", "tagalog" }, { "display", "Tagalog" }, { "definition", "A language that comes from the Philippines." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // The third-person form represents is the only key for this word. Unlike compare,
            // there is no bare base-form key, yet file and display still name represent.
            d.Add("represents", new Dictionary<string, object> { { "file", "represent" }, { "display", "represent" }, { "definition", "To be a symbol for or stand for something." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
        }

        /// <summary>
        /// Adds the DS2027 list, mostly rainforest and ecosystem words. It shares the keys
        /// rainforest, forest floor and canopy with GetGlossaryWordsForDS2028, so the two methods
        /// cannot both fill one dictionary: whichever runs second throws ArgumentException at its
        /// first shared key. For example, running this method after DS2028 throws at "rainforest",
        /// after "complex" and "ecosystems" are already added; in the other order, DS2028 throws at
        /// "rainforest" after adding "hatching".
        /// </summary>
        private static void GetGlossaryWordsForDS2027(Dictionary<string, object> d)
        {
            d.Add("complex", new Dictionary<string, object> { { "file", "complex" }, { "display", "complex" }, { "definition", "Describes something that has lots of parts and is usually hard to understand." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Plural keys such as ecosystems, climates, nutrients and creatures have no singular
            // key in this list; the singular appears only in file and display, so a lookup of
            // "ecosystem" finds nothing here.
            d.Add("ecosystems", new Dictionary<string, object> { { "file", "ecosystem" }, { "display", "ecosystem" }, { "definition", "The plants and animals that live in a specific area." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("rainforest", new Dictionary<string, object> { { "file", "rainforest" }, { "display", "rainforest" }, { "definition", "A thick forest that gets a large amount of rain every year." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("rainforests", new Dictionary<string, object> { { "file", "rainforest" }, { "display", "rainforest" }, { "definition", "A thick forest that gets a large amount of rain every year." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // A synonym's detail word need not have an entry of its own. Here environment happens
            // to be added a few lines below, but decay, the detail for decompose, is not added as
            // a key anywhere in these methods.
            d.Add("climates", new Dictionary<string, object> { { "file", "climate" }, { "display", "climate" }, { "definition", "The normal weather in an area." }, { "part", "noun" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "environment" } } }, { "root", false }, { "icon", false } });
            d.Add("support", new Dictionary<string, object> { { "file", "support" }, { "display", "support" }, { "definition", "To help; to keep something alive." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("forest floor", new Dictionary<string, object> { { "file", "forestfloor" }, { "display", "forest floor" }, { "definition", "The bottom layer of the rainforest." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("environment", new Dictionary<string, object> { { "file", "environment" }, { "display", "environment" }, { "definition", "Air, water, and land on Earth." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("nutrients", new Dictionary<string, object> { { "file", "nutrient" }, { "display", "nutrient" }, { "definition", "A chemical or food that helps plants or animals grow." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("nourish", new Dictionary<string, object> { { "file", "nourish" }, { "display", "nourish" }, { "definition", "To give a living thing what it needs to live and grow." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("condition", new Dictionary<string, object> { { "file", "condition" }, { "display", "condition" }, { "definition", "The situation things live in, especially the physical things around them." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("colony", new Dictionary<string, object> { { "file", "colony" }, { "display", "colony" }, { "definition", "A group of ants that lives together." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("canopy", new Dictionary<string, object> { { "file", "canopy" }, { "display", "canopy" }, { "definition", "The leaves and branches of trees that make a roof in the forest." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("decompose", new Dictionary<string, object> { { "file", "decompose" }, { "display", "decompose" }, { "definition", "To rot or decay." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "decay" } } }, { "root", false }, { "icon", false } });
            d.Add("understory", new Dictionary<string, object> { { "file", "understory" }, { "display", "understory" }, { "definition", "The area of a forest that grows in the shade of the taller trees. The understory has shrubs and young trees." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("humid", new Dictionary<string, object> { { "file", "humid" }, { "display", "humid" }, { "definition", "Describes the weather when the air feels wet." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("creatures", new Dictionary<string, object> { { "file", "creature" }, { "display", "creature" }, { "definition", "An animal or insect." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The key keeps the -ing form overpopulating, while file and display use the base verb
            // overpopulate. root is true, as for the other inflected verb keys.
            d.Add("overpopulating", new Dictionary<string, object> { { "file", "overpopulate" }, { "display", "overpopulate" }, { "definition", "To fill an area with too many animals or people." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("thrust", new Dictionary<string, object> { { "file", "thrust" }, { "display", "thrust" }, { "definition", "To push something forward quickly." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("rewarded", new Dictionary<string, object> { { "file", "reward" }, { "display", "reward" }, { "definition", "To give someone a prize because they have worked for it or done something helpful." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("binoculars", new Dictionary<string, object> { { "file", "binoculars" }, { "display", "binoculars" }, { "definition", "A pair of special glasses that you hold up to your eyes, so you can see things that are far away." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("emergent", new Dictionary<string, object> { { "file", "emergent" }, { "display", "emergent" }, { "definition", "A layer in the rainforest that has very large trees, which grow above the tops of most other trees." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("species", new Dictionary<string, object> { { "file", "species" }, { "display", "species" }, { "definition", "Animals or plants that share the same characteristics." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("magnificent", new Dictionary<string, object> { { "file", "magnificent" }, { "display", "magnificent" }, { "definition", "Amazing." }, { "part", "adjective" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "grand" } } }, { "root", false }, { "icon", false } });
            d.Add("organism", new Dictionary<string, object> { { "file", "organism" }, { "display", "organism" }, { "definition", "A living thing." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // part can also be misc, used here for a multi-word phrase and in
            // GetGlossaryWordsForDS2028 for amid. Code that branches on part must therefore handle
            // values beyond noun, verb, adjective and adverb.
            d.Add("in order to", new Dictionary<string, object> { { "file", "inorderto" }, { "display", "in order to" }, { "definition", "A transition that means the author is trying to show a goal and then how to get there." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds the DS2028 list: rainforest words and descriptive adjectives and adverbs. Apart
        /// from the key clash with GetGlossaryWordsForDS2027 described there, the rainforest,
        /// forest floor and canopy entries carry the same values in both methods. A dictionary
        /// filled by either one therefore returns the same data for those three keys.
        /// </summary>
        private static void GetGlossaryWordsForDS2028(Dictionary<string, object> d)
        {
            // hatching is the only verb entry in these lists with icon true. Like the other
            // inflected keys, it points to the base form hatch with root true.
            d.Add("hatching", new Dictionary<string, object> { { "file", "hatch" }, { "display", "hatch" }, { "definition", "To break out of an egg." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", true } });
            d.Add("rainforest", new Dictionary<string, object> { { "file", "rainforest" }, { "display", "rainforest" }, { "definition", "A thick forest that gets a large amount of rain every year." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("amid", new Dictionary<string, object> { { "file", "amid" }, { "display", "amid" }, { "definition", "In the middle of something." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("moist", new Dictionary<string, object> { { "file", "moist" }, { "display", "moist" }, { "definition", "Only a little bit wet." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("foliage", new Dictionary<string, object> { { "file", "foliage" }, { "display", "foliage" }, { "definition", "Green leaves and plants." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("forest floor", new Dictionary<string, object> { { "file", "forestfloor" }, { "display", "forest floor" }, { "definition", "The bottom layer of the rainforest." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // slithers gives snake as its synonym detail, but nothing here adds "snake" as a key.
            // detail is stored as plain text beside the entry, not as a link that is checked when
            // the entry is added.
            d.Add("slithers", new Dictionary<string, object> { { "file", "slither" }, { "display", "slither" }, { "definition", "To slide along the ground like a snake." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "snake" } } }, { "root", true }, { "icon", false } });
            d.Add("lithely", new Dictionary<string, object> { { "file", "lithely" }, { "display", "lithely" }, { "definition", "Easily, lightly, gracefully." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // cozy and comfy name each other as synonyms and have identical definitions. Code that
            // follows detail words from one entry to the next would move between these two keys
            // and back unless it tracks the keys it has already visited.
            d.Add("cozy", new Dictionary<string, object> { { "file", "cozy" }, { "display", "cozy" }, { "definition", "Comfortable." }, { "part", "adjective" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "comfy" } } }, { "root", false }, { "icon", false } });
            d.Add("canopy", new Dictionary<string, object> { { "file", "canopy" }, { "display", "canopy" }, { "definition", "The leaves and branches of trees that make a roof in the forest." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("comfy", new Dictionary<string, object> { { "file", "comfy" }, { "display", "comfy" }, { "definition", "Comfortable." }, { "part", "adjective" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "cozy" } } }, { "root", false }, { "icon", false } });
            d.Add("swiftly", new Dictionary<string, object> { { "file", "swiftly" }, { "display", "swiftly" }, { "definition", "Quickly; fast." }, { "part", "adverb" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "quickly" } } }, { "root", false }, { "icon", false } });
            // file is journeynoun rather than journey, so file is not always the display word with
            // its spaces removed. Code that builds one of these values from the other would get
            // this entry wrong.
            d.Add("journey", new Dictionary<string, object> { { "file", "journeynoun" }, { "display", "journey" }, { "definition", "A long trip from one place to another." }, { "part", "noun" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "trip" } } }, { "root", false }, { "icon", false } });
            d.Add("likely", new Dictionary<string, object> { { "file", "likely" }, { "display", "likely" }, { "definition", "Very possible." }, { "part", "adjective" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "probable" } } }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds the DS2029 list of charity, donation and volunteering words. Its collect and
        /// organize keys also appear in GetGlossaryWordsForDS2026, so running both methods on one
        /// dictionary throws ArgumentException at the first shared key the second call reaches.
        /// Calling this method after DS2026 throws at "collect", after "charity work" and
        /// "donations" are already added.
        /// </summary>
        private static void GetGlossaryWordsForDS2029(Dictionary<string, object> d)
        {
            // The key and display are both "charity work" while file is just charity, so file can
            // drop whole words as well as spaces.
            d.Add("charity work", new Dictionary<string, object> { { "file", "charity" }, { "display", "charity work" }, { "definition", "The kind of work that gives help to people who need it." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("donations", new Dictionary<string, object> { { "file", "donation" }, { "display", "donation" }, { "definition", "Something you give away for free." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Unlike in GetGlossaryWordsForDS2026, this collect entry has extra set to null. A
            // lookup of "collect" returns the synonym gather only when DS2026 filled the
            // dictionary.
            d.Add("collect", new Dictionary<string, object> { { "file", "collect" }, { "display", "collect" }, { "definition", "To gather information or things." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The base key collect has root false and the past form collected has root true, the
            // same pattern as compare and compared. volunteer and volunteered below follow it as
            // well.
            d.Add("collected", new Dictionary<string, object> { { "file", "collect" }, { "display", "collect" }, { "definition", "To gather information or things." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("donate", new Dictionary<string, object> { { "file", "donate" }, { "display", "donate" }, { "definition", "To give for free." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("food drive", new Dictionary<string, object> { { "file", "fooddrive" }, { "display", "food drive" }, { "definition", "An event where people bring food to give to those who need it." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("compete", new Dictionary<string, object> { { "file", "compete" }, { "display", "compete" }, { "definition", "To try and win or do better than another person or team." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("assigned", new Dictionary<string, object> { { "file", "assign" }, { "display", "assign" }, { "definition", "To give someone a job to do." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("section", new Dictionary<string, object> { { "file", "section" }, { "display", "section" }, { "definition", "An area or part of something bigger; a piece." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("introduced", new Dictionary<string, object> { { "file", "introduce" }, { "display", "introduce" }, { "definition", "To tell someone what your name is when you meet for the first time." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // decided points to decide with the synonym determine; like other detail words,
            // determine has no key of its own in these lists.
            d.Add("decided", new Dictionary<string, object> { { "file", "decide" }, { "display", "decide" }, { "definition", "To choose something." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "determine" } } }, { "root", true }, { "icon", false } });
            d.Add("spotlight", new Dictionary<string, object> { { "file", "spotlight" }, { "display", "spotlight" }, { "definition", "A bright light that shines on things; also means the focus or center of attention." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("tour", new Dictionary<string, object> { { "file", "tour" }, { "display", "tour" }, { "definition", "A trip through a place to see it. You could take a tour through a museum." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("offered", new Dictionary<string, object> { { "file", "offer" }, { "display", "offer" }, { "definition", "To say you are willing to do something." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "propose" } } }, { "root", true }, { "icon", false } });
            d.Add("double", new Dictionary<string, object> { { "file", "double" }, { "display", "double" }, { "definition", "Twice as much." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("volunteer", new Dictionary<string, object> { { "file", "volunteer" }, { "display", "volunteer" }, { "definition", "To agree to do a job or help someone without getting paid." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("volunteered", new Dictionary<string, object> { { "file", "volunteer" }, { "display", "volunteer" }, { "definition", "To agree to do a job or help someone without getting paid." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("community", new Dictionary<string, object> { { "file", "community" }, { "display", "community" }, { "definition", "A group of people who live together in the same place." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("organize", new Dictionary<string, object> { { "file", "organize" }, { "display", "organize" }, { "definition", "To put something in order." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // This is the last entry added. Because the method returns nothing, code that needs
            // these words must read them back from the dictionary it passed in, by the exact key
            // strings used above.
            d.Add("national", new Dictionary<string, object> { { "file", "national" }, { "display", "national" }, { "definition", "Having to do with the whole country." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
        }
    }
}
