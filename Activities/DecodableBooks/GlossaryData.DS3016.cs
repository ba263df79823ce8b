/*
 * Fills a caller-supplied glossary dictionary with five entries, each keyed by the text as it
 * appears and mapped to a string-keyed property bag. Every bag carries the same seven keys: file,
 * display, definition, part, extra, root and icon.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks
{
    public partial class GlossaryData
    {
        /// <summary>
        /// Uses Add rather than the indexer, so calling this on a dictionary that already holds any
        /// of these keys throws ArgumentException instead of overwriting it.
        /// </summary>
        private static void GetGlossaryWordsForDS3016(Dictionary<string, object> d){
            // The idiom is the only entry with a non-null extra, a nested bag whose detail is left
            // empty, and its display text drops the word his.
            d.Add("as if his life depended on it", new Dictionary<string, object>{
            {"file",       "asifhislifedependedonit"},
            {"display",    "as if life depended on it"},
            {"definition", "Acting like it is very important."},
            {"part",       "misc"},
            {"extra",      new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}},
            {"root",       false},
            {"icon",       false}
    });
            // The key is the inflected form while file and display hold the base verb, and root is
            // true; spotted below follows the same pattern.
            d.Add("recommended", new Dictionary<string, object>{
            {"file",       "recommend"},
            {"display",    "recommend"},
            {"definition", "To suggest that somebody do something."},
            {"part",       "verb"},
            {"extra",      null},
            {"root",       true},
            {"icon",       false}
    });
            d.Add("analyze", new Dictionary<string, object>{
            {"file",       "analyze"},
            {"display",    "analyze"},
            {"definition", "To study something very carefully, so you can understand it or see what it is made of."},
            {"part",       "verb"},
            {"extra",      null},
            {"root",       false},
            {"icon",       false}
    });
            d.Add("spotted", new Dictionary<string, object>{
            {"file",       "spot"},
            {"display",    "spot"},
            {"definition", "To notice something, especially something that is hard to see."},
            {"part",       "verb"},
            {"extra",      null},
            {"root",       true},
            {"icon",       false}
    });
            d.Add("according to", new Dictionary<string, object>{
            {"file",       "accordingto"},
            {"display",    "according to"},
            {"definition", "You use this phrase to tell where you got the information."},
            {"part",       "misc"},
            {"extra",      null},
            {"root",       false},
            {"icon",       false}
    });

		}
    }
}
