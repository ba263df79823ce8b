/*
 * Fills a caller-supplied dictionary with glossary entries for three stories, with one private
 * static method per story, and each method adds its words through Dictionary.Add. The outer key is
 * the word or phrase to match, often an inflected form such as "memberships" or "got hitched".
 * Each value is a new inner Dictionary<string, object> with the same seven keys: file, display,
 * definition, part, extra, root and icon. The methods share no state and touch only the dictionary
 * passed in, so the caller owns that dictionary and decides whether the three sets go into one
 * dictionary or separate ones. Because Add throws ArgumentException on a key that is already
 * present, a collision stops the method partway, and the entries added before it stay in place.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks
{
    /// <summary>
    ///     Glossary data for decodable stories.
    /// </summary>
    public partial class GlossaryData
    {
        ///<summary>
        /// Glossary words for DS2030
        ///</summary>
        private static void GetGlossaryWordsForDS2030(Dictionary<string, object> d)
        {
            // Adds the DS2030 words one after another, and a null d throws NullReferenceException
            // on this first Add. In every entry, file, display, definition and part are strings,
            // root and icon are boxed bools that readers must unbox, and extra is either null or a
            // nested Dictionary<string, object>. The inner dictionaries use the default ordinal
            // comparer, so their field names are case-sensitive and "File" would not match "file".
            d.Add("colonial", new Dictionary<string, object>{
                {"file", "colonial"},
                {"display", "colonial"},
                {"definition", "Describes a time when a territory is ruled by another country. There was a time in history when the United States was a colony ruled by England"},
                {"part", "adjective"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // Here the outer key, file and display are the same string, which is the simplest
            // shape an entry takes; entries further down show the key differing from both.
            d.Add("community", new Dictionary<string, object>{
                {"file", "community"},
                {"display", "community"},
                {"definition", "A group of people who live together in the same place."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // "improve" and "improvements" (added later) are separate keys with their own
            // definitions and parts (verb versus noun), so changing one leaves the other
            // untouched.
            d.Add("improve", new Dictionary<string, object>{
                {"file", "improve"},
                {"display", "improve"},
                {"definition", "To make something better."},
                {"part", "verb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The outer key is the plural "memberships", while file and display use the singular
            // "membership". Root stays false here, and in all three methods root is true only on
            // verb entries whose key differs from display.
            d.Add("memberships", new Dictionary<string, object>{
                {"file", "membership"},
                {"display", "membership"},
                {"definition", "Something that makes you a member of a group or club."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is the first entry with a non-null extra, a nested dictionary whose "type" is
            // "synonym" and "detail" is "print". Root is true, which matches the pattern: a verb
            // whose key "published" differs from its display "publish".
            d.Add("published", new Dictionary<string, object>{
                {"file", "publish"},
                {"display", "publish"},
                {"definition", "To put your writing in a magazine or book so that others can read it. "},
                {"part", "verb"},
                {"extra", new Dictionary<string, object>{{"type","synonym"},{"detail","print"}}},
                {"root", true},
                {"icon", false}
            });
            // This is another plural noun key mapped to a singular file and display ("articles" to
            // "article"), and its root is false, like "memberships".
            d.Add("articles", new Dictionary<string, object>{
                {"file", "article"},
                {"display", "article"},
                {"definition", "Writing that is informative; found in a newspaper or magazine."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The comma after the last initializer element is legal C# and adds nothing, so this
            // entry still has the same seven fields as the rest. It is a verb keyed by its past
            // form with root true.
            d.Add("provided", new Dictionary<string, object>{
                {"file", "provide"},
                {"display", "provide"},
                {"definition", "To give something to someone because they want or need it."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false},
            });
            // This verb entry has key and display equal, so root is false. Compare it with
            // "attached" just below, where the key is the past form and root is true.
            d.Add("volunteer", new Dictionary<string, object>{
                {"file", "volunteer"},
                {"display", "volunteer"},
                {"definition", "To agree to do a job or help someone without getting paid."},
                {"part", "verb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The key "attached" maps to file and display "attach", and root is true. The same
            // shape repeats for "accomplished", "organized" and "appointed" further on.
            d.Add("attached", new Dictionary<string, object>{
                {"file", "attach"},
                {"display", "attach"},
                {"definition", "To make two things stick together."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false}
            });
            // Odometer is the only entry in all three methods whose icon is true; every other
            // entry passes false.
            d.Add("odometer", new Dictionary<string, object>{
                {"file", "odometer"},
                {"display", "odometer"},
                {"definition", "An instrument in a vehicle that measures how many miles it has traveled."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", true}
            });
            // This is a plain adjective entry with a null extra. The "extra" key is still present,
            // so ContainsKey("extra") returns true and a reader has to test the value for null
            // instead.
            d.Add("efficient", new Dictionary<string, object>{
                {"file", "efficient"},
                {"display", "efficient"},
                {"definition", "Describes something that doesn't waste time or money."},
                {"part", "adjective"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            d.Add("model", new Dictionary<string, object>{
                {"file", "model"},
                {"display", "model"},
                {"definition", "A good example of something; people want to copy it."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // Extra here is a synonym pair ("authorization"), while root stays false because the
            // noun's key and display are the same word.
            d.Add("permission", new Dictionary<string, object>{
                {"file", "permission"},
                {"display", "permission"},
                {"definition", "Allowed to do something."},
                {"part", "noun"},
                {"extra", new Dictionary<string, object>{{"type","synonym"},{"detail", "authorization"}}},
                {"root", false},
                {"icon", false}
            });
            d.Add("government", new Dictionary<string, object>{
                {"file", "government"},
                {"display", "government"},
                {"definition", "A group of people that make laws and lead a nation."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // "publisher" and "published" are unrelated keys with different file values
            // ("publisher" versus "publish"), so each has its own part and definition.
            d.Add("publisher", new Dictionary<string, object>{
                {"file", "publisher"},
                {"display", "publisher"},
                {"definition", "A person who makes newspapers, magazines, or books."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is a plain noun whose key, file and display all match, with no extra.
            d.Add("statesman", new Dictionary<string, object>{
                {"file", "statesman"},
                {"display", "statesman"},
                {"definition", "A government leader."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            d.Add("diplomat", new Dictionary<string, object>{
                {"file", "diplomat"},
                {"display", "diplomat"},
                {"definition", "A leader who works with other countries."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The outer key and display keep the space in "good citizen", while file drops it
            // ("goodcitizen"). Lookups must therefore use the spaced phrase, and the file value
            // never contains spaces.
            d.Add("good citizen", new Dictionary<string, object>{
                {"file", "goodcitizen"},
                {"display", "good citizen"},
                {"definition", "Someone who lives in the community and helps keep it nice, safe, and clean."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This entry follows the same pattern as "good citizen": the phrase keeps its space in
            // the key and display, and file joins the words into "commongood".
            d.Add("common good", new Dictionary<string, object>{
                {"file", "commongood"},
                {"display", "common good"},
                {"definition", "What is good for everybody."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The key "accomplished" reduces to file and display "accomplish" with root true, the
            // same shape as "attached".
            d.Add("accomplished", new Dictionary<string, object>{
                {"file", "accomplish"},
                {"display", "accomplish"},
                {"definition", "To complete or do something great."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false}
            });
            // File "putpractice" leaves out the word "into" as well as the spaces, so file cannot
            // be derived from display by removing spaces alone. Extra has type "idiom", and root
            // is false because key and display are the same phrase.
            d.Add("put into practice", new Dictionary<string, object>{
                {"file", "putpractice"},
                {"display", "put into practice"},
                {"definition", "To start doing something regularly."},
                {"part", "verb"},
                {"extra", new Dictionary<string, object>{{"type","idiom"},{"detail","something"}}},
                {"root", false},
                {"icon", false}
            });
            // The plural key maps to the singular "improvement" with part noun and root false. It
            // is separate from the verb entry "improve".
            d.Add("improvements", new Dictionary<string, object>{
                {"file", "improvement"},
                {"display", "improvement"},
                {"definition", "A change that makes something better."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is a past-form verb key with a base file and display and root true, like the
            // entries above.
            d.Add("organized", new Dictionary<string, object>{
                {"file", "organize"},
                {"display", "organize"},
                {"definition", "To put something in order."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false}
            });
            // "appointed" maps to "appoint" with root true, following the same verb pattern.
            d.Add("appointed", new Dictionary<string, object>{
                {"file", "appoint"},
                {"display", "appoint"},
                {"definition", "To give someone a new role or job."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false}
            });
            // This is a verb whose key equals its display, so root is false, as with "improve" and
            // "volunteer".
            d.Add("calculate", new Dictionary<string, object>{
                {"file", "calculate"},
                {"display", "calculate"},
                {"definition", "To figure something out by adding, subtracting, multiplying, or dividing."},
                {"part", "verb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            d.Add("responsibility", new Dictionary<string, object>{
                {"file", "responsibility"},
                {"display", "responsibility"},
                {"definition", "A job where you are in charge of someone or something."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // Part "adverb" appears here and on "eventually" in the next method. The part values
            // used across the three methods are noun, verb, adjective, adverb and misc.
            d.Add("finally", new Dictionary<string, object>{
                {"file", "finally"},
                {"display", "finally"},
                {"definition", "After a long time, or when something happens last."},
                {"part", "adverb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is the last DS2030 entry. Once it is added without an exception, the method has
            // put 28 keys into d.
            d.Add("public", new Dictionary<string, object>{
                {"file", "public"},
                {"display", "public"},
                {"definition", "Describes something anyone can use."},
                {"part", "adjective"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
        }
        ///<summary>
        /// Glossary words for DS2031
        ///</summary>
        private static void GetGlossaryWordsForDS2031(Dictionary<string, object> d)
        {
            // Adds the DS2031 words. This set has singular and plural keys in pairs
            // ("opinion"/"opinions", "exaggeration"/"exaggerations", "tall tale"/"tall tales"),
            // and each pair carries identical fields.
            d.Add("opinion", new Dictionary<string, object>{
                {"file", "opinion"},
                {"display", "opinion"},
                {"definition", "A belief or idea about something. Not a fact."},
                {"part", "noun"},
                {"extra", new Dictionary<string, object>{{"type","synonym"},{"detail", "belief"}}},
                {"root", false},
                {"icon", false}
            });
            // The plural key repeats every field of "opinion", but the inner dictionary and its
            // extra dictionary are created anew here rather than shared. An edit to the definition
            // or synonym must therefore be made in both entries to keep them in step.
            d.Add("opinions", new Dictionary<string, object>{
                {"file", "opinion"},
                {"display", "opinion"},
                {"definition", "A belief or idea about something. Not a fact."},
                {"part", "noun"},
                {"extra", new Dictionary<string, object>{{"type","synonym"},{"detail", "belief"}}},
                {"root", false},
                {"icon", false}
            });
            // The synonym detail can be a multi-word phrase ("stretch the truth"); detail is a
            // single string, not a list.
            d.Add("exaggeration", new Dictionary<string, object>{
                {"file", "exaggeration"},
                {"display", "exaggeration"},
                {"definition", "A story or detail that makes something bigger or more important than it really is."},
                {"part", "noun"},
                {"extra", new Dictionary<string, object>{{"type","synonym"},{"detail", "stretch the truth"}}},
                {"root", false},
                {"icon", false}
            });
            // This plural twin of "exaggeration" has its own copy of the same definition and its
            // own extra dictionary.
            d.Add("exaggerations", new Dictionary<string, object>{
                {"file", "exaggeration"},
                {"display", "exaggeration"},
                {"definition", "A story or detail that makes something bigger or more important than it really is."},
                {"part", "noun"},
                {"extra", new Dictionary<string, object>{{"type","synonym"},{"detail", "stretch the truth"}}},
                {"root", false},
                {"icon", false}
            });
            // The key and display keep the space, while file is "talltale". The plural key that
            // follows points to the same file.
            d.Add("tall tale", new Dictionary<string, object>{
                {"file", "talltale"},
                {"display", "tall tale"},
                {"definition", "A story that is funny because the events and characters are exaggerated."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // "tall tales" reuses file and display "tall tale" with root false, since noun plurals
            // never set root in this data.
            d.Add("tall tales", new Dictionary<string, object>{
                {"file", "talltale"},
                {"display", "tall tale"},
                {"definition", "A story that is funny because the events and characters are exaggerated."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // Extra types are not only synonyms. Here the type is "antonym" with detail "traitor",
            // and readers must branch on the "type" string to tell the two apart.
            d.Add("patriot", new Dictionary<string, object>{
                {"file", "patriot"},
                {"display", "patriot"},
                {"definition", "Someone who loves his or her country and will fight for it."},
                {"part", "noun"},
                {"extra", new Dictionary<string, object>{{"type","antonym"},{"detail", "traitor"}}},
                {"root", false},
                {"icon", false}
            });
            d.Add("explorer", new Dictionary<string, object>{
                {"file", "explorer"},
                {"display", "explorer"},
                {"definition", "Someone who discovers new lands."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is a plain noun entry whose key, file and display match, with no extra.
            d.Add("congressman", new Dictionary<string, object>{
                {"file", "congressman"},
                {"display", "congressman"},
                {"definition", "Someone who represents the people of a state when making laws."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            d.Add("historical", new Dictionary<string, object>{
                {"file", "historical"},
                {"display", "historical"},
                {"definition", "Describes something that happened in the past."},
                {"part", "adjective"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The antonym detail "exclude, leave out" is one string holding two alternatives
            // separated by a comma. Root is true because the key "included" differs from the verb
            // display "include".
            d.Add("included", new Dictionary<string, object>{
                {"file", "include"},
                {"display", "include"},
                {"definition", "To make something part of something else. "},
                {"part", "verb"},
                {"extra", new Dictionary<string, object>{{"type","antonym"},{"detail", "exclude, leave out"}}},
                {"root", true},
                {"icon", false}
            });
            // The plural noun key "boulders" maps to the singular "boulder" with root false, like
            // the other plural nouns.
            d.Add("boulders", new Dictionary<string, object>{
                {"file", "boulder"},
                {"display", "boulder"},
                {"definition", "A very big rock."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // An adjective entry can carry a synonym extra too ("ordinary"), so extra does not
            // depend on part.
            d.Add("average", new Dictionary<string, object>{
                {"file", "average"},
                {"display", "average"},
                {"definition", "Normal; like most people."},
                {"part", "adjective"},
                {"extra", new Dictionary<string, object>{{"type","synonym"},{"detail", "ordinary"}}},
                {"root", false},
                {"icon", false}
            });
            // This is a compound written as one word, so key, file and display are the same with
            // no space to remove.
            d.Add("mountaintop", new Dictionary<string, object>{
                {"file", "mountaintop"},
                {"display", "mountaintop"},
                {"definition", "The highest part of the mountains."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The key "squirmed" maps to "squirm" and root is true, following the verb pattern.
            d.Add("squirmed", new Dictionary<string, object>{
                {"file", "squirm"},
                {"display", "squirm"},
                {"definition", "To twist your body from side to side because you are uncomfortable or want to get free from something."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false}
            });
            // The key is already the base form, so root is false.
            d.Add("budge", new Dictionary<string, object>{
                {"file", "budge"},
                {"display", "budge"},
                {"definition", "To move just a little bit."},
                {"part", "verb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The past form "noticed" reduces to "notice" with root true.
            d.Add("noticed", new Dictionary<string, object>{
                {"file", "notice"},
                {"display", "notice"},
                {"definition", "To see, hear, or touch something."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false}
            });
            // This entry has a noun synonym extra ("pickle") and root false.
            d.Add("predicament", new Dictionary<string, object>{
                {"file", "predicament"},
                {"display", "predicament"},
                {"definition", "A problem that you do not know how to solve."},
                {"part", "noun"},
                {"extra", new Dictionary<string, object>{{"type","synonym"},{"detail", "pickle"}}},
                {"root", false},
                {"icon", false}
            });
            // The two-word key and display keep the space, while file joins them as
            // "cattledriver".
            d.Add("cattle driver", new Dictionary<string, object>{
                {"file", "cattledriver"},
                {"display", "cattle driver"},
                {"definition", "A person who moves cattle from place to place."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The definition contains escaped double quotes, so the stored text includes literal
            // quote marks around "after a long time."
            d.Add("eventually", new Dictionary<string, object>{
                {"file", "eventually"},
                {"display", "eventually"},
                {"definition", "Another way of saying \"after a long time.\""},
                {"part", "adverb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is a plain noun entry with no extra.
            d.Add("racket", new Dictionary<string, object>{
                {"file", "racket"},
                {"display", "racket"},
                {"definition", "A loud noise."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is a plain adjective entry with no extra.
            d.Add("legendary", new Dictionary<string, object>{
                {"file", "legendary"},
                {"display", "legendary"},
                {"definition", "Very famous. "},
                {"part", "adjective"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // "misc" appears only here and on "in fact". Both are multi-word transition phrases
            // whose file drops the space.
            d.Add("but unlike", new Dictionary<string, object>{
                {"file", "butunlike"},
                {"display", "but unlike"},
                {"definition", "A transition that introduces an opposite or contrasting idea."},
                {"part", "misc"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is the last DS2031 entry, with the same shape as "but unlike": part misc, null
            // extra, and file "infact".
            d.Add("in fact", new Dictionary<string, object>{
                {"file", "infact"},
                {"display", "in fact"},
                {"definition", "A transition that introduces something that is true."},
                {"part", "misc"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
        }
        ///<summary>
        /// Glossary words for DS2032
        ///</summary>
        private static void GetGlossaryWordsForDS2032(Dictionary<string, object> d)
        {
            // Adds the DS2032 words. The method opens with the "adventure"/"adventures" pair,
            // which, like the DS2031 pairs, shares every field value but uses separate
            // dictionaries.
            d.Add("adventure", new Dictionary<string, object>{
                {"file", "adventure"},
                {"display", "adventure"},
                {"definition", "An exciting experience that could be dangerous or strange."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This plural twin repeats the singular's file, display and definition, so both
            // entries must be edited together.
            d.Add("adventures", new Dictionary<string, object>{
                {"file", "adventure"},
                {"display", "adventure"},
                {"definition", "An exciting experience that could be dangerous or strange."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is the only entry in this method that is both root true and carries a synonym
            // ("dare"). The key "challenged" maps to "challenge".
            d.Add("challenged", new Dictionary<string, object>{
                {"file", "challenge"},
                {"display", "challenge"},
                {"definition", "To ask someone to compete against you."},
                {"part", "verb"},
                {"extra", new Dictionary<string, object>{{"type","synonym"},{"detail", "dare"}}},
                {"root", true},
                {"icon", false}
            });
            // The "out-" verbs here and in the next two entries are keyed by their base form, so
            // root is false and extra is null.
            d.Add("outjump", new Dictionary<string, object>{
                {"file", "outjump"},
                {"display", "outjump"},
                {"definition", "To jump higher than someone else."},
                {"part", "verb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This follows the same shape as "outjump": key, file and display are equal, with part
            // verb and root false.
            d.Add("outdance", new Dictionary<string, object>{
                {"file", "outdance"},
                {"display", "outdance"},
                {"definition", "To dance better than someone else."},
                {"part", "verb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // "outlasso" is a separate key from "lassoed" further down. They map to different file
            // values ("outlasso" versus "lasso").
            d.Add("outlasso", new Dictionary<string, object>{
                {"file", "outlasso"},
                {"display", "outlasso"},
                {"definition", "To lasso better than someone else."},
                {"part", "verb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is a plain noun entry with no extra.
            d.Add("boaster", new Dictionary<string, object>{
                {"file", "boaster"},
                {"display", "boaster"},
                {"definition", "Someone who brags or talks like he or she is better at something."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            d.Add("spunk", new Dictionary<string, object>{
                {"file", "spunk"},
                {"display", "spunk"},
                {"definition", "Energy or courage."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The definition runs to two sentences with an example. Extra is an antonym
            // ("untalented") on an adjective with root false.
            d.Add("talented", new Dictionary<string, object>{
                {"file", "talented"},
                {"display", "talented"},
                {"definition", "Describes a person who can do something very well. For example, a girl who can play the piano well is talented"},
                {"part", "adjective"},
                {"extra", new Dictionary<string, object>{{"type","antonym"},{"detail", "untalented"}}},
                {"root", false},
                {"icon", false}
            });
            // The key "heading" reduces to the verb "head" with root true. The part is verb even
            // though the key has an -ing ending.
            d.Add("heading", new Dictionary<string, object>{
                {"file", "head"},
                {"display", "head"},
                {"definition", "To move toward something. To head in a direction."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false}
            });
            // The definition holds escaped quotes, so the stored text reads Slang for "girl." with
            // the quote marks included.
            d.Add("gal", new Dictionary<string, object>{
                {"file", "gal"},
                {"display", "gal"},
                {"definition", "Slang for \"girl.\""},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is a noun with a synonym extra ("nap") and root false.
            d.Add("snooze", new Dictionary<string, object>{
                {"file", "snooze"},
                {"display", "snooze"},
                {"definition", "A short sleep or nap."},
                {"part", "noun"},
                {"extra", new Dictionary<string, object>{{"type","synonym"},{"detail", "nap"}}},
                {"root", false},
                {"icon", false}
            });
            // This is a plain noun entry with no extra.
            d.Add("panther", new Dictionary<string, object>{
                {"file", "panther"},
                {"display", "panther"},
                {"definition", "A large black cat found in the wild; a cougar."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The past form "glared" maps to "glare" with root true.
            d.Add("glared", new Dictionary<string, object>{
                {"file", "glare"},
                {"display", "glare"},
                {"definition", "To stare at someone angrily."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false}
            });
            // The key is the base verb, so root is false.
            d.Add("refuse", new Dictionary<string, object>{
                {"file", "refuse"},
                {"display", "refuse"},
                {"definition", "To say no to something."},
                {"part", "verb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            d.Add("sore", new Dictionary<string, object>{
                {"file", "sore"},
                {"display", "sore"},
                {"definition", "Describes the feeling when part of your body hurts."},
                {"part", "adjective"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The key "ached" maps to "ache" with root true, following the verb pattern.
            d.Add("ached", new Dictionary<string, object>{
                {"file", "ache"},
                {"display", "ache"},
                {"definition", "To feel pain in a part of your body."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false}
            });
            // The key is the base verb, so root is false and extra is null.
            d.Add("investigate", new Dictionary<string, object>{
                {"file", "investigate"},
                {"display", "investigate"},
                {"definition", "To look for an answer to something by collecting facts and information. "},
                {"part", "verb"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The key "lassoed" reduces to "lasso" with root true. This entry is separate from
            // "outlasso" above.
            d.Add("lassoed", new Dictionary<string, object>{
                {"file", "lasso"},
                {"display", "lasso"},
                {"definition", "To use a rope to catch or grab hold of things."},
                {"part", "verb"},
                {"extra", null},
                {"root", true},
                {"icon", false}
            });
            // This is a plain noun entry with no extra.
            d.Add("rescuer", new Dictionary<string, object>{
                {"file", "rescuer"},
                {"display", "rescuer"},
                {"definition", "Someone who saves another person from harm or danger."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // The key and display keep the hyphen, while file drops it ("lovestruck"), so file
            // values carry neither hyphens nor spaces.
            d.Add("love-struck", new Dictionary<string, object>{
                {"file", "lovestruck"},
                {"display", "love-struck"},
                {"definition", "Describes someone who is in love."},
                {"part", "adjective"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // File "eargrin" keeps only the first and last words of "ear-to-ear grin", so, as with
            // "putpractice", file cannot be rebuilt from display by stripping punctuation.
            d.Add("ear-to-ear grin", new Dictionary<string, object>{
                {"file", "eargrin"},
                {"display", "ear-to-ear grin"},
                {"definition", "A big smile that stretches from one ear to the other."},
                {"part", "noun"},
                {"extra", null},
                {"root", false},
                {"icon", false}
            });
            // This is the last DS2032 entry and the only one in the three methods with both root
            // true and an idiom extra. The past-tense key "got hitched" maps to display "get
            // hitched" and file "gethitched".
            d.Add("got hitched", new Dictionary<string, object>{
                {"file", "gethitched"},
                {"display", "get hitched"},
                {"definition", "To get married."},
                {"part", "verb"},
                {"extra", new Dictionary<string, object>{{"type","idiom"},{"detail","settle down into marriage"}}},
                {"root", true},
                {"icon", false}
            });
        }
    }
}
