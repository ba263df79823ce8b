/*
 * Builds a glossary table for one book, chosen by a numeric book id. GetGlossaryWords picks one of
 * nine range helpers by the id's value. That helper picks a per-book builder by exact id, and the
 * builder fills a fresh dictionary with one entry per word form it glosses. Each entry is itself a
 * string-keyed dictionary holding display text, a definition, a part of speech, an optional note
 * on a related word and two flags. These methods read and write no fields, so every call allocates
 * new tables and callers may change what they receive.
 */
using System.Collections.Generic;
using System.Linq;

namespace Imagine.Activities.DecodableBooks {
    public partial class GlossaryData {

        /// <summary>
        /// Returns the glossary for one book, or an empty dictionary when bookNum falls in none of
        /// the ranges below, so every path yields a new non-null dictionary and callers can test
        /// Count. The isFindWord flag only matters in the 2020–2029 branch; every other branch
        /// drops it.
        /// </summary>
        public static Dictionary<string, object> GetGlossaryWords(int bookNum, bool isFindWord) {
            // The ranges are inclusive at both ends and do not overlap, so at most one branch
            // runs. For example, 1030 fails this test, passes the next one and goes to
            // GetGlossaryWords2, whose switch then calls the 1030 builder. A new book needs a
            // range test here and a case in the matching helper; without both, the lookup quietly
            // returns an empty table.
            if (1001 <= bookNum && bookNum <= 1025) {
                return GetGlossaryWords1(bookNum);
            } else if (1026 <= bookNum && bookNum <= 1032) {
                return GetGlossaryWords2(bookNum);
            } else if (2001 <= bookNum && bookNum <= 2009) {
                return GetGlossaryWords3(bookNum);
            } else if (2010 <= bookNum && bookNum <= 2019) {
                return GetGlossaryWords4(bookNum);
            } else if (2020 <= bookNum && bookNum <= 2029) {
                // Only this branch passes isFindWord on, and inside GetGlossaryWords5 it reaches
                // only the 2025 builder.
                return GetGlossaryWords5(bookNum, isFindWord);
            } else if (2030 <= bookNum && bookNum <= 2038) {
                return GetGlossaryWords6(bookNum);
            } else if (2039 <= bookNum && bookNum <= 3004) {
                return GetGlossaryWords7(bookNum);
            } else if (3005 <= bookNum && bookNum <= 3010) {
                return GetGlossaryWords8(bookNum);
            } else if (3011 <= bookNum && bookNum <= 3016) {
                return GetGlossaryWords9(bookNum);
            }
            // Ids below 1001, above 3016 or between ranges, such as 1033 through 2000, arrive here
            // and get a new empty dictionary.
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Each range helper has the same shape: create an empty dictionary, let at most one
        /// per-book builder add entries to it by reference, and return that same instance. An id
        /// that reaches a helper but has no case leaves the dictionary empty; nothing is thrown.
        /// </summary>
        private static Dictionary<string, object> GetGlossaryWords1(int bookNum) {
            var glossaryWords = new Dictionary<string, object>();
            // Cases match bookNum exactly. The range test in GetGlossaryWords lets only 1001–1025
            // reach this helper, and each of those ids has a case.
            switch (bookNum) {
                case 1001:
                    GetGlossaryWordsForDS1001(glossaryWords);
                    break;
                case 1002:
                    GetGlossaryWordsForDS1002(glossaryWords);
                    break;
                case 1003:
                    GetGlossaryWordsForDS1003(glossaryWords);
                    break;
                case 1004:
                    GetGlossaryWordsForDS1004(glossaryWords);
                    break;
                case 1005:
                    GetGlossaryWordsForDS1005(glossaryWords);
                    break;
                case 1006:
                    GetGlossaryWordsForDS1006(glossaryWords);
                    break;
                case 1007:
                    GetGlossaryWordsForDS1007(glossaryWords);
                    break;
                case 1008:
                    GetGlossaryWordsForDS1008(glossaryWords);
                    break;
                case 1009:
                    GetGlossaryWordsForDS1009(glossaryWords);
                    break;
                case 1010:
                    GetGlossaryWordsForDS1010(glossaryWords);
                    break;
                case 1011:
                    GetGlossaryWordsForDS1011(glossaryWords);
                    break;
                case 1012:
                    GetGlossaryWordsForDS1012(glossaryWords);
                    break;
                case 1013:
                    GetGlossaryWordsForDS1013(glossaryWords);
                    break;
                case 1014:
                    GetGlossaryWordsForDS1014(glossaryWords);
                    break;
                case 1015:
                    GetGlossaryWordsForDS1015(glossaryWords);
                    break;
                case 1016:
                    GetGlossaryWordsForDS1016(glossaryWords);
                    break;
                case 1017:
                    GetGlossaryWordsForDS1017(glossaryWords);
                    break;
                case 1018:
                    GetGlossaryWordsForDS1018(glossaryWords);
                    break;
                case 1019:
                    GetGlossaryWordsForDS1019(glossaryWords);
                    break;
                case 1020:
                    GetGlossaryWordsForDS1020(glossaryWords);
                    break;
                case 1021:
                    GetGlossaryWordsForDS1021(glossaryWords);
                    break;
                case 1022:
                    GetGlossaryWordsForDS1022(glossaryWords);
                    break;
                case 1023:
                    GetGlossaryWordsForDS1023(glossaryWords);
                    break;
                case 1024:
                    GetGlossaryWordsForDS1024(glossaryWords);
                    break;
                case 1025:
                    GetGlossaryWordsForDS1025(glossaryWords);
                    break;
            }
            // Returned even when no case matched, so the result is never null.
            return glossaryWords;
        }

        /// <summary>
        /// Covers 1026–1032, the rest of the 1000s series after GetGlossaryWords1, with one case
        /// per id.
        /// </summary>
        private static Dictionary<string, object> GetGlossaryWords2(int bookNum) {
            var glossaryWords = new Dictionary<string, object>();
            switch (bookNum) {
                case 1026:
                    GetGlossaryWordsForDS1026(glossaryWords);
                    break;
                case 1027:
                    GetGlossaryWordsForDS1027(glossaryWords);
                    break;
                case 1028:
                    GetGlossaryWordsForDS1028(glossaryWords);
                    break;
                case 1029:
                    GetGlossaryWordsForDS1029(glossaryWords);
                    break;
                case 1030:
                    GetGlossaryWordsForDS1030(glossaryWords);
                    break;
                case 1031:
                    GetGlossaryWordsForDS1031(glossaryWords);
                    break;
                case 1032:
                    GetGlossaryWordsForDS1032(glossaryWords);
                    break;
            }
            return glossaryWords;
        }

        /// <summary>
        /// Covers 2001–2009. As in the other helpers, the builder changes glossaryWords in place
        /// and the method returns the same instance.
        /// </summary>
        private static Dictionary<string, object> GetGlossaryWords3(int bookNum) {
            var glossaryWords = new Dictionary<string, object>();
            switch (bookNum) {
                case 2001:
                    GetGlossaryWordsForDS2001(glossaryWords);
                    break;
                case 2002:
                    GetGlossaryWordsForDS2002(glossaryWords);
                    break;
                case 2003:
                    GetGlossaryWordsForDS2003(glossaryWords);
                    break;
                case 2004:
                    GetGlossaryWordsForDS2004(glossaryWords);
                    break;
                case 2005:
                    GetGlossaryWordsForDS2005(glossaryWords);
                    break;
                case 2006:
                    GetGlossaryWordsForDS2006(glossaryWords);
                    break;
                case 2007:
                    GetGlossaryWordsForDS2007(glossaryWords);
                    break;
                case 2008:
                    GetGlossaryWordsForDS2008(glossaryWords);
                    break;
                case 2009:
                    GetGlossaryWordsForDS2009(glossaryWords);
                    break;
            }
            return glossaryWords;
        }

        /// <summary>
        /// Covers 2010–2019, one case per id.
        /// </summary>
        private static Dictionary<string, object> GetGlossaryWords4(int bookNum) {
            var glossaryWords = new Dictionary<string, object>();
            switch (bookNum) {
                case 2010:
                    GetGlossaryWordsForDS2010(glossaryWords);
                    break;
                case 2011:
                    GetGlossaryWordsForDS2011(glossaryWords);
                    break;
                case 2012:
                    GetGlossaryWordsForDS2012(glossaryWords);
                    break;
                case 2013:
                    GetGlossaryWordsForDS2013(glossaryWords);
                    break;
                case 2014:
                    GetGlossaryWordsForDS2014(glossaryWords);
                    break;
                case 2015:
                    GetGlossaryWordsForDS2015(glossaryWords);
                    break;
                case 2016:
                    GetGlossaryWordsForDS2016(glossaryWords);
                    break;
                case 2017:
                    GetGlossaryWordsForDS2017(glossaryWords);
                    break;
                case 2018:
                    GetGlossaryWordsForDS2018(glossaryWords);
                    break;
                case 2019:
                    GetGlossaryWordsForDS2019(glossaryWords);
                    break;
            }
            return glossaryWords;
        }

        /// <summary>
        /// Follows the same pattern as the other helpers, but isFindWord is passed in and handed to
        /// the 2025 builder only. Books 2020–2024 and 2026–2029 never see it, so their tables do
        /// not depend on the caller's flag.
        /// </summary>
        private static Dictionary<string, object> GetGlossaryWords5(int bookNum, bool isFindWord) {
            var glossaryWords = new Dictionary<string, object>();
            switch (bookNum) {
                case 2020:
                    GetGlossaryWordsForDS2020(glossaryWords);
                    break;
                case 2021:
                    GetGlossaryWordsForDS2021(glossaryWords);
                    break;
                case 2022:
                    GetGlossaryWordsForDS2022(glossaryWords);
                    break;
                case 2023:
                    GetGlossaryWordsForDS2023(glossaryWords);
                    break;
                case 2024:
                    GetGlossaryWordsForDS2024(glossaryWords);
                    break;
                case 2025:
                    // The only call that passes isFindWord on; how it is used is decided inside
                    // the 2025 builder.
                    GetGlossaryWordsForDS2025(glossaryWords, isFindWord);
                    break;
                case 2026:
                    GetGlossaryWordsForDS2026(glossaryWords);
                    break;
                case 2027:
                    GetGlossaryWordsForDS2027(glossaryWords);
                    break;
                case 2028:
                    GetGlossaryWordsForDS2028(glossaryWords);
                    break;
                case 2029:
                    GetGlossaryWordsForDS2029(glossaryWords);
                    break;
            }
            return glossaryWords;
        }

        /// <summary>
        /// Covers 2030–2038, one case per id.
        /// </summary>
        private static Dictionary<string, object> GetGlossaryWords6(int bookNum) {
            var glossaryWords = new Dictionary<string, object>();
            switch (bookNum) {
                case 2030:
                    GetGlossaryWordsForDS2030(glossaryWords);
                    break;
                case 2031:
                    GetGlossaryWordsForDS2031(glossaryWords);
                    break;
                case 2032:
                    GetGlossaryWordsForDS2032(glossaryWords);
                    break;
                case 2033:
                    GetGlossaryWordsForDS2033(glossaryWords);
                    break;
                case 2034:
                    GetGlossaryWordsForDS2034(glossaryWords);
                    break;
                case 2035:
                    GetGlossaryWordsForDS2035(glossaryWords);
                    break;
                case 2036:
                    GetGlossaryWordsForDS2036(glossaryWords);
                    break;
                case 2037:
                    GetGlossaryWordsForDS2037(glossaryWords);
                    break;
                case 2038:
                    GetGlossaryWordsForDS2038(glossaryWords);
                    break;
            }
            return glossaryWords;
        }

        /// <summary>
        /// Reached for the whole span 2039–3004, yet its switch lists only ten ids. Any other id in
        /// that span, including 2045 through 3000, returns the empty dictionary.
        /// </summary>
        private static Dictionary<string, object> GetGlossaryWords7(int bookNum) {
            var glossaryWords = new Dictionary<string, object>();
            switch (bookNum) {
                case 2039:
                    GetGlossaryWordsForDS2039(glossaryWords);
                    break;
                case 2040:
                    GetGlossaryWordsForDS2040(glossaryWords);
                    break;
                case 2041:
                    GetGlossaryWordsForDS2041(glossaryWords);
                    break;
                case 2042:
                    GetGlossaryWordsForDS2042(glossaryWords);
                    break;
                case 2043:
                    GetGlossaryWordsForDS2043(glossaryWords);
                    break;
                case 2044:
                    GetGlossaryWordsForDS2044(glossaryWords);
                    break;
                // The 3000s series starts here, in the same helper as the last 2000s books,
                // because the range test in GetGlossaryWords groups 2039 through 3004 together.
                case 3001:
                    GetGlossaryWordsForDS3001(glossaryWords);
                    break;
                case 3002:
                    GetGlossaryWordsForDS3002(glossaryWords);
                    break;
                case 3003:
                    GetGlossaryWordsForDS3003(glossaryWords);
                    break;
                case 3004:
                    GetGlossaryWordsForDS3004(glossaryWords);
                    break;
            }
            return glossaryWords;
        }

        /// <summary>
        /// Covers 3005–3010, one case per id.
        /// </summary>
        private static Dictionary<string, object> GetGlossaryWords8(int bookNum) {
            var glossaryWords = new Dictionary<string, object>();
            switch (bookNum) {
                case 3005:
                    GetGlossaryWordsForDS3005(glossaryWords);
                    break;
                case 3006:
                    GetGlossaryWordsForDS3006(glossaryWords);
                    break;
                case 3007:
                    GetGlossaryWordsForDS3007(glossaryWords);
                    break;
                case 3008:
                    GetGlossaryWordsForDS3008(glossaryWords);
                    break;
                case 3009:
                    GetGlossaryWordsForDS3009(glossaryWords);
                    break;
                case 3010:
                    GetGlossaryWordsForDS3010(glossaryWords);
                    break;
            }
            return glossaryWords;
        }

        /// <summary>
        /// Covers 3011–3016, the highest ids GetGlossaryWords accepts. A later book needs a new
        /// range test there as well as a case here.
        /// </summary>
        private static Dictionary<string, object> GetGlossaryWords9(int bookNum) {
            var glossaryWords = new Dictionary<string, object>();
            switch (bookNum) {
                case 3011:
                    GetGlossaryWordsForDS3011(glossaryWords);
                    break;
                case 3012:
                    GetGlossaryWordsForDS3012(glossaryWords);
                    break;
                case 3013:
                    GetGlossaryWordsForDS3013(glossaryWords);
                    break;
                case 3014:
                    GetGlossaryWordsForDS3014(glossaryWords);
                    break;
                case 3015:
                    GetGlossaryWordsForDS3015(glossaryWords);
                    break;
                case 3016:
                    GetGlossaryWordsForDS3016(glossaryWords);
                    break;
            }
            return glossaryWords;
        }

        /// <summary>
        /// Per-book builders fill the caller's dictionary with Add, which throws ArgumentException
        /// on a repeated key. The dictionary arrives new and empty, so a clash can only come from a
        /// duplicate inside one builder, and each word form may appear once per builder. A key is
        /// the exact form looked up; it can be inflected ("scooting") or a phrase ("barely make
        /// out"). The default comparer is case-sensitive, so "Scooting" would not match.
        /// </summary>
        private static void GetGlossaryWordsForDS1001(Dictionary<string, object> d) {
            // Each entry carries the same seven keys: file, display, definition, part, extra, root
            // and icon. root and icon hold booleans boxed as object, so a reader must cast them.
            // extra is either null or a nested dictionary with type and detail. Keep all seven
            // keys when adding an entry so every entry has the same shape.
            d.Add("secret", new Dictionary<string, object>() {{ "file", "secret"}, { "display", "secret"}, { "definition", "Describes something that only a few people know."}, { "part", "noun"}, { "extra", null}, { "root", false}, { "icon", false}});
            // The key and the display form can differ: "scooting" is stored under its own spelling
            // but shows and defines "scoot", with root set to true.
            d.Add("scooting", new Dictionary<string, object>() {{ "file", "scoot"}, { "display", "scoot"}, { "definition", "To move quickly in little bursts of speed."}, { "part", "verb"}, { "extra", null}, { "root", true}, { "icon", false}});
            // Irregular forms work the same way: the key "feet" gives "foot" for both file and
            // display.
            d.Add("feet", new Dictionary<string, object>() {{ "file", "foot"}, { "display", "foot"}, { "definition", "A unit of measure, about as long as a man's foot. There are twelve inches in a foot and three feet in a yard."}, { "part", "noun"}, { "extra", null}, { "root", true}, { "icon", true}});
            // A non-null extra names a related word; here the type is "antonym" and the detail is
            // "whisper". Other entries use "synonym" and "idiom" as the type.
            d.Add("holler", new Dictionary<string, object>() {{ "file", "holler"}, { "display", "holler"}, { "definition", "To yell or speak loudly."}, { "part", "verb"}, { "extra", new Dictionary<string, object>() {{ "type", "antonym"}, { "detail", "whisper"}}}, { "root", false}, { "icon", false}});
            d.Add("snaked", new Dictionary<string, object>() {{ "file", "snake"}, { "display", "snake"}, { "definition", "To move like a snake."}, { "part", "verb"}, { "extra", new Dictionary<string, object>() {{ "type", "synonym"}, { "detail", "slither"}}}, { "root", true}, { "icon", false}});
            // For phrases, the file value drops the spaces and may be shortened, so "barely make
            // out" has file "barelymake". File and display are separate strings, and neither can
            // be derived from the other.
            d.Add("barely make out", new Dictionary<string, object>() {{ "file", "barelymake"}, { "display", "barely make out"}, { "definition", "To see something, but not very well."}, { "part", "verb"}, { "extra", new Dictionary<string, object>() {{ "type", "idiom"}, { "detail", ""}}}, { "root", false}, { "icon", false}});
            d.Add("dash", new Dictionary<string, object>() {{ "file", "dash"}, { "display", "dash"}, { "definition", "To run a short distance quickly."}, { "part", "verb"}, { "extra", null}, { "root", false}, { "icon", false}});
            d.Add("slithered", new Dictionary<string, object>() {{ "file", "slither"}, { "display", "slither"}, { "definition", "To slide along the ground like a snake."}, { "part", "verb"}, { "extra", new Dictionary<string, object>() {{ "type", "synonym"}, { "detail", "snake"}}}, { "root", true}, { "icon", false}});
            // In the shown entries, part is one of noun, verb, adjective or misc. Phrases such as
            // this one use misc, while "barely make out" is filed as a verb.
            d.Add("sure enough", new Dictionary<string, object>() {{ "file", "sureenough"}, { "display", "sure enough"}, { "definition", "An idiom that means \"just what I expected.\""}, { "part", "misc"}, { "extra", new Dictionary<string, object>() {{ "type", "idiom"}, { "detail", ""}}}, { "root", false}, { "icon", false}});
            d.Add("narrow", new Dictionary<string, object>() {{ "file", "narrow"}, { "display", "narrow"}, { "definition", "Thin or skinny."}, { "part", "adjective"}, { "extra", new Dictionary<string, object>() {{ "type", "antonym"}, { "detail", "wide"}}}, { "root", false}, { "icon", false}});
            d.Add("wiggled", new Dictionary<string, object>() {{ "file", "wiggle"}, { "display", "wiggle"}, { "definition", "To move from side to side in little movements."}, { "part", "verb"}, { "extra", null}, { "root", true}, { "icon", false}});
            d.Add("entrance", new Dictionary<string, object>() {{ "file", "entrance"}, { "display", "entrance"}, { "definition", "A door or opening that you go through to get inside something."}, { "part", "noun"}, { "extra", null}, { "root", false}, { "icon", true}});
            d.Add("ancient", new Dictionary<string, object>() {{ "file", "ancient"}, { "display", "ancient"}, { "definition", "Describes something that is very, very old."}, { "part", "adjective"}, { "extra", new Dictionary<string, object>() {{ "type", "antonym"}, { "detail", "modern"}}}, { "root", false}, { "icon", false}});
            d.Add("gasped", new Dictionary<string, object>() {{ "file", "gasp"}, { "display", "gasp"}, { "definition", "To take a quick, short breath in when you are surprised."}, { "part", "verb"}, { "extra", null}, { "root", true}, { "icon", false}});
            d.Add("petroglyphs", new Dictionary<string, object>() {{ "file", "petroglyph"}, { "display", "petroglyph"}, { "definition", "A picture scratched on rocks by people who lived long ago to tell a story."}, { "part", "noun"}, { "extra", null}, { "root", false}, { "icon", true}});
            d.Add("awesome", new Dictionary<string, object>() {{ "file", "awesome"}, { "display", "awesome"}, { "definition", "Very good; amazing."}, { "part", "adjective"}, { "extra", null}, { "root", false}, { "icon", false}});
            // "by the way" has file "btw", another case where file is not just the display text
            // with spaces removed.
            d.Add("by the way", new Dictionary<string, object>() {{ "file", "btw"}, { "display", "by the way"}, { "definition", "An idiom that means \"I have something more to say.\""}, { "part", "misc"}, { "extra", new Dictionary<string, object>() {{ "type", "idiom"}, { "detail", ""}}}, { "root", false}, { "icon", false}});
            d.Add("you're out", new Dictionary<string, object>() {{ "file", "youreout"}, { "display", "you're out"}, { "definition", "Short for \"you're out of the game,\" or \"you lost.\" If it is the game hide and seek, it means that someone caught you."}, { "part", "misc"}, { "extra", null}, { "root", false}, { "icon", false}});
        }

        /// <summary>
        /// The same word can carry different data in different books. "petroglyphs" here repeats
        /// the 1001 entry unchanged, but "protect" below gives "damage" as its antonym while the
        /// 1003 builder gives "attack". Each builder writes its own literals, so editing a
        /// definition in one book does not change it in another.
        /// </summary>
        private static void GetGlossaryWordsForDS1002(Dictionary<string, object> d) {
            d.Add("petroglyphs", new Dictionary<string, object>() {{ "file", "petroglyph"}, { "display", "petroglyph"}, { "definition", "A picture scratched on rocks by people who lived long ago to tell a story."}, { "part", "noun"}, { "extra", null}, { "root", false}, { "icon", true}});
            d.Add("clear", new Dictionary<string, object>() {{ "file", "clear"}, { "display", "clear"}, { "definition", "Clean or easy to see and understand."}, { "part", "adjective"}, { "extra", null}, { "root", false}, { "icon", false}});
            d.Add("damaged", new Dictionary<string, object>() {{ "file", "damage"}, { "display", "damage"}, { "definition", "To hurt or cause harm to something: If people damage a petroglyph too much, it is destroyed."}, { "part", "verb"}, { "extra", null}, { "root", true}, { "icon", false}});
            d.Add("protect", new Dictionary<string, object>() {{ "file", "protect"}, { "display", "protect"}, { "definition", "To keep something safe."}, { "part", "verb"}, { "extra", new Dictionary<string, object>() {{ "type", "antonym"}, { "detail", "damage"}}}, { "root", false}, { "icon", false}});
        }

        /// <summary>
        /// Only two entries. "enemies" maps to display "enemy" with root false, whereas "scooting"
        /// in 1001 maps to "scoot" with root true, so root is set per entry and cannot be inferred
        /// from whether key and display differ.
        /// </summary>
        private static void GetGlossaryWordsForDS1003(Dictionary<string, object> d) {
            // Same key and definition as in the 1002 builder but a different antonym, so a change
            // to one book's entry has to be made in each builder that should get it.
            d.Add("protect", new Dictionary<string, object>() {{ "file", "protect"}, { "display", "protect"}, { "definition", "To keep something safe."}, { "part", "verb"}, { "extra", new Dictionary<string, object>() {{ "type", "antonym"}, { "detail", "attack"}}}, { "root", false}, { "icon", false}});
            d.Add("enemies", new Dictionary<string, object>() {{ "file", "enemy"}, { "display", "enemy"}, { "definition", "Someone who wants to hurt you."}, { "part", "noun"}, { "extra", new Dictionary<string, object>() {{ "type", "antonym"}, { "detail", "friend"}}}, { "root", false}, { "icon", false}});
        }

        /// <summary>
        /// Several forms of one word get separate keys because lookup is by exact string:
        /// "tarantula" and "tarantulas" hold identical data, as do "enemy" and "enemy's".
        /// </summary>
        private static void GetGlossaryWordsForDS1004(Dictionary<string, object> d) {
            d.Add("tarantula", new Dictionary<string, object>() {{ "file", "tarantula"}, { "display", "tarantula"}, { "definition", "A type of spider that is large and hairy."}, { "part", "noun"}, { "extra", null}, { "root", false}, { "icon", true}});
            d.Add("tarantulas", new Dictionary<string, object>() {{ "file", "tarantula"}, { "display", "tarantula"}, { "definition", "A type of spider that is large and hairy."}, { "part", "noun"}, { "extra", null}, { "root", false}, { "icon", true}});
            // Here "secret" is marked as an adjective, while the 1001 builder marks it as a noun
            // with the same definition text; each book's entry sets part on its own.
            d.Add("secret", new Dictionary<string, object>() {{ "file", "secret"}, { "display", "secret"}, { "definition", "Describes something that only a few people know."}, { "part", "adjective"}, { "extra", null}, { "root", false}, { "icon", false}});
            d.Add("weapon", new Dictionary<string, object>() {{ "file", "weapon"}, { "display", "weapon"}, { "definition", "Something used to fight with."}, { "part", "noun"}, { "extra", null}, { "root", false}, { "icon", false}});
            d.Add("coated", new Dictionary<string, object>() {{ "file", "coat"}, { "display", "coat"}, { "definition", "To cover, like a coat covers your body."}, { "part", "verb"}, { "extra", null}, { "root", true}, { "icon", false}});
            d.Add("enemy", new Dictionary<string, object>() {{ "file", "enemy"}, { "display", "enemy"}, { "definition", "Someone who wants to hurt you."}, { "part", "noun"}, { "extra", new Dictionary<string, object>() {{ "type", "antonym"}, { "detail", "friend"}}}, { "root", false}, { "icon", false}});
            d.Add("enemy's", new Dictionary<string, object>() {{ "file", "enemy"}, { "display", "enemy"}, { "definition", "Someone who wants to hurt you."}, { "part", "noun"}, { "extra", new Dictionary<string, object>() {{ "type", "antonym"}, { "detail", "friend"}}}, { "root", false}, { "icon", false}});
            d.Add("poison", new Dictionary<string, object>() {{ "file", "poison"}, { "display", "poison"}, { "definition", "Something that can make you sick or kill you if you eat it, drink it, or touch it."}, { "part", "noun"}, { "extra", null}, { "root", false}, { "icon", false}});
            d.Add("bald", new Dictionary<string, object>() {{ "file", "bald"}, { "display", "bald"}, { "definition", "Without hair."}, { "part", "adjective"}, { "extra", null}, { "root", false}, { "icon", true}});
        }

        /// <summary>
        /// Three entries, with extra set only on "unusual", whose antonym is "usual". "amazing" and
        /// "explore" set extra to null, which is how the shown entries mark that no related word is
        /// given.
        /// </summary>
        private static void GetGlossaryWordsForDS1005(Dictionary<string, object> d) {
            d.Add("unusual", new Dictionary<string, object>() {{ "file", "unusual"}, { "display", "unusual"}, { "definition", "Not normal"}, { "part", "adjective"}, { "extra", new Dictionary<string, object>() {{ "type", "antonym"}, { "detail", "usual"}}}, { "root", false}, { "icon", false}});
            d.Add("amazing", new Dictionary<string, object>() {{ "file", "amazing"}, { "display", "amazing"}, { "definition", "Good and surprising."}, { "part", "adjective"}, { "extra", null}, { "root", false}, { "icon", false}});
            d.Add("explore", new Dictionary<string, object>() {{ "file", "explore"}, { "display", "explore"}, { "definition", "To look around in a new place."}, { "part", "verb"}, { "extra", null}, { "root", false}, { "icon", false}});
        }
    }
}
