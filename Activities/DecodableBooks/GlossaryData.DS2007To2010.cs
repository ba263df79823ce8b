/*
 * Fills a caller-supplied dictionary with glossary entries, one private static method per book set
 * from DS 2007 through DS 2010. The methods keep no state of their own and only call Add on the
 * dictionary they are given, so the caller owns it and decides which sets are loaded and when.
 * Every entry maps a lookup string to a nested dictionary with the same seven keys: file, display,
 * definition, part, extra, root and icon. "hail" and "gravity" are each added by two of the
 * methods, so those pairs cannot fill one dictionary without Add throwing ArgumentException.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks
{
    /// <summary>
    /// Stores all the possible glossary words in the decodable books. This class is used because it allows all these words,
    /// which have a lot of data attached to them, to be loaded at once.
    /// </summary>
    public partial class GlossaryData
    {
        /// <summary>
        /// All the glossary data for DS 2007.
        /// </summary>
        /// <param name="d">The dictionary to add it to.</param>
        private static void GetGlossaryWordsForDS2007(Dictionary<string, object> d)
        {
            // Values are stored as object, so readers must cast them. File, display, definition
            // and part are strings, root and icon are boxed bools, and extra is either null or
            // another string-to-object dictionary. Dictionary.Add throws ArgumentException if a
            // key is already present, so every key within one call must be unique under the
            // dictionary's comparer.
            d.Add("actually", new Dictionary<string, object> { { "file", "actually" }, { "display", "actually" }, { "definition", "A word used before saying what is really true." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Multi-word phrases keep their spaces in the key while file drops them ("in fact"
            // becomes "infact"). Part is "misc" for transition phrases and figures of speech that
            // are not filed under a single part of speech.
            d.Add("in fact", new Dictionary<string, object> { { "file", "infact" }, { "display", "in fact" }, { "definition", "A transition phrase that tells you an explanation is coming." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The key can be the form found in the text while file and display hold the base word,
            // so "categories" is shown as "category". For nouns like this, root stays false.
            d.Add("categories", new Dictionary<string, object> { { "file", "category" }, { "display", "category" }, { "definition", "Groups organized by things that are alike." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Icon is a per-entry flag that is independent of part. In this set it is true only
            // here and on "radar".
            d.Add("bands", new Dictionary<string, object> { { "file", "band" }, { "display", "band" }, { "definition", "In this article, a band is a thin strip of cloud." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // File is not always the display text with spaces removed. For this simile it is
            // shortened to "sheetofgray", so anything that needs the file value must read that
            // field rather than rebuild it from display.
            d.Add("like a sheet of gray fog", new Dictionary<string, object> { { "file", "sheetofgray" }, { "display", "like a sheet of gray fog" }, { "definition", "This simile means there was a very thin layer of fog, like a sheet." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("drizzle", new Dictionary<string, object> { { "file", "drizzle" }, { "display", "drizzle" }, { "definition", "To rain lightly." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("calm", new Dictionary<string, object> { { "file", "calm" }, { "display", "calm" }, { "definition", "Smooth and quiet." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // This entry is tagged misc, and its definition explains the personification in the
            // article rather than giving the adjective's ordinary meaning.
            d.Add("angry", new Dictionary<string, object> { { "file", "angry" }, { "display", "angry" }, { "definition", "In this article, the author is making the cloud seem human by calling it angry. This is called personification." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Like "categories", the plural key "hailstones" maps to a singular file and display
            // with root false.
            d.Add("hailstones", new Dictionary<string, object> { { "file", "hailstone" }, { "display", "hailstone" }, { "definition", "Small balls of ice that fall from the sky; hail. " }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("particles", new Dictionary<string, object> { { "file", "particle" }, { "display", "particle" }, { "definition", "Tiny pieces of something bigger." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Escaped quotes in the literal become plain double quotes in the stored definition
            // string.
            d.Add("eventually", new Dictionary<string, object> { { "file", "eventually" }, { "display", "eventually" }, { "definition", "Another way of saying \"after a long time.\"" }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("shred", new Dictionary<string, object> { { "file", "shred" }, { "display", "shred" }, { "definition", "To tear or rip to pieces." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // "scientists" here and "scientist" in the DS 2010 set are different keys with the
            // same file value, so both spellings can sit in one dictionary.
            d.Add("scientists", new Dictionary<string, object> { { "file", "scientist" }, { "display", "scientist" }, { "definition", "Someone who researches and experiments to understand the world around us." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("specialists", new Dictionary<string, object> { { "file", "specialist" }, { "display", "specialist" }, { "definition", "Someone who knows a lot about a certain subject—a weather specialist knows a lot about weather. " }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("radar", new Dictionary<string, object> { { "file", "radar" }, { "display", "radar" }, { "definition", "A tool that uses radio waves to track how weather moves." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("check", new Dictionary<string, object> { { "file", "check" }, { "display", "check" }, { "definition", "To make sure something is really true." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("warn", new Dictionary<string, object> { { "file", "warn" }, { "display", "warn" }, { "definition", "To tell someone something bad will happen before it does." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("sign", new Dictionary<string, object> { { "file", "sign" }, { "display", "sign" }, { "definition", "Something that gives information or shows what is coming." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("dangerous", new Dictionary<string, object> { { "file", "dangerous" }, { "display", "dangerous" }, { "definition", "Describes something that isn't safe and causes problems." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Extra is the only field that nests. Here it holds type "antonym" and a detail naming
            // the paired word "light". Entries without a related word store null, so readers must
            // null-check extra before indexing it.
            d.Add("heavy", new Dictionary<string, object> { { "file", "heavy" }, { "display", "heavy" }, { "definition", "Describes something that weighs a lot." }, { "part", "adjective" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "light" } } }, { "root", false }, { "icon", false } });
            // "hail" is added again by the DS 2008 method with identical data. Filling one
            // dictionary with both sets through Add fails on the second insertion.
            d.Add("hail", new Dictionary<string, object> { { "file", "hail" }, { "display", "hail" }, { "definition", "Frozen rain that falls like balls of ice." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// All the glossary data for DS 2008.
        /// </summary>
        /// <param name="d">The dictionary to add it to.</param>
        private static void GetGlossaryWordsForDS2008(Dictionary<string, object> d)
        {
            // The key is all lowercase ("just what i need") while display keeps the capital "I",
            // so display rather than the key holds the text as written. Idiom entries carry an
            // extra dictionary whose type is "idiom".
            d.Add("just what i need", new Dictionary<string, object> { { "file", "justwhat" }, { "display", "just what I need" }, { "definition", "He is saying the opposite of what he means. This is called sarcasm." }, { "part", "misc" }, { "extra", new Dictionary <string, object>{ {"type", "idiom" }, {"detail", "" } } }, { "root", false }, { "icon", false } });
            // The key "decided" is the inflected form found in the text, while file and display
            // hold the base verb "decide" and root is true. In the shown data, root is true
            // exactly on verb entries whose key is an inflected form differing from display, for
            // example "squinting" to "squint" and "pounding" to "pound".
            d.Add("decided", new Dictionary<string, object> { { "file", "decide" }, { "display", "decide" }, { "definition", "To choose something." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("overhanging", new Dictionary<string, object> { { "file", "overhanging" }, { "display", "overhanging" }, { "definition", "Describes something that hangs above you." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", true } });
            // Root and icon are set independently. Both are true here, as they are on "bared"
            // below and on "measures" in DS 2009.
            d.Add("crouched", new Dictionary<string, object> { { "file", "crouch" }, { "display", "crouch" }, { "definition", "To get closer to the ground by bending your knees or back." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", true } });
            d.Add("squinting", new Dictionary<string, object> { { "file", "squint" }, { "display", "squint" }, { "definition", "To look carefully at something that is hard to see by partly closing your eyes." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("stared", new Dictionary<string, object> { { "file", "stare" }, { "display", "stare" }, { "definition", "To look at something without closing or blinking your eyes." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("mangy", new Dictionary<string, object> { { "file", "mangy" }, { "display", "mangy" }, { "definition", "Dirty." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("bared", new Dictionary<string, object> { { "file", "bare" }, { "display", "bare" }, { "definition", "To uncover something or show something that was hiding. The wolf opened his mouth and showed his teeth." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", true } });
            // Synonym entries name their partner in detail by its base form. "growling" gives
            // "snarl" and "snarled" gives "growl", so the detail matches the partner's file and
            // display values, not its key.
            d.Add("growling", new Dictionary<string, object> { { "file", "growl" }, { "display", "growl" }, { "definition", "To make a deep, low sound, usually when angry." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "snarl" } } }, { "root", true }, { "icon", false } });
            d.Add("snarled", new Dictionary<string, object> { { "file", "snarl" }, { "display", "snarl" }, { "definition", "To make a deep, low, angry sound." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "growl" } } }, { "root", true }, { "icon", false } });
            d.Add("squeezed", new Dictionary<string, object> { { "file", "squeeze" }, { "display", "squeeze" }, { "definition", "To hold on tight or close." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("weapons", new Dictionary<string, object> { { "file", "weapon" }, { "display", "weapon" }, { "definition", "Something used to fight with." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // "no luck" is an idiom with part misc. By contrast, "paying attention" in DS 2010 is
            // an idiom with part verb and root true, so part and the extra type vary
            // independently.
            d.Add("no luck", new Dictionary<string, object> { { "file", "noluck" }, { "display", "no luck" }, { "definition", "An idiom that means something you tried didn't work." }, { "part", "misc" }, { "extra", new Dictionary <string, object>{ {"type", "idiom" }, {"detail", "" } } }, { "root", false }, { "icon", false } });
            // The antonym "protect" named in detail has no entry in any of these four sets. Detail
            // is therefore not guaranteed to resolve to a key here; "light", "sink" and "enormous"
            // are the same.
            d.Add("attack", new Dictionary<string, object> { { "file", "attack" }, { "display", "attack" }, { "definition", "To start a fight so you can hurt someone." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "protect" } } }, { "root", false }, { "icon", false } });
            d.Add("bounced", new Dictionary<string, object> { { "file", "bounce" }, { "display", "bounce" }, { "definition", "To spring up or quickly move up and down." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("pounding", new Dictionary<string, object> { { "file", "pound" }, { "display", "pound" }, { "definition", "To beat or fall hard." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // This holds the same data as "hail" in DS 2007, so the two sets collide if added to
            // one dictionary.
            d.Add("hail", new Dictionary<string, object> { { "file", "hail" }, { "display", "hail" }, { "definition", "Frozen rain that falls like balls of ice." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // "yelp" is a verb keyed by its base form, so root stays false even though part is
            // verb.
            d.Add("yelp", new Dictionary<string, object> { { "file", "yelp" }, { "display", "yelp" }, { "definition", "A short, loud cry. Animals yelp when they are hurt." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // "All right" and the following "all right" hold identical data. Under the default
            // case-sensitive comparer of Dictionary<string, object> they are distinct keys, so an
            // exact-case lookup finds either spelling. If the caller built the dictionary with a
            // case-insensitive comparer, the second Add throws ArgumentException.
            d.Add("All right", new Dictionary<string, object> { { "file", "allright" }, { "display", "all right" }, { "definition", "A phrase that means \"Great!\"" }, { "part", "misc" }, { "extra", new Dictionary <string, object>{ {"type", "idiom" }, {"detail", "" } } }, { "root", false }, { "icon", false } });
            d.Add("all right", new Dictionary<string, object> { { "file", "allright" }, { "display", "all right" }, { "definition", "A phrase that means \"Great!\"" }, { "part", "misc" }, { "extra", new Dictionary <string, object>{ {"type", "idiom" }, {"detail", "" } }}, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// All the glossary data for DS 2009.
        /// </summary>
        /// <param name="d">The dictionary to add it to.</param>
        private static void GetGlossaryWordsForDS2009(Dictionary<string, object> d)
        {
            // "outer space" keeps its space in the key and drops it in file. Icon is true here and
            // on four more entries of this set.
            d.Add("outer space", new Dictionary<string, object> { { "file", "outerspace" }, { "display", "outer space" }, { "definition", "Beyond the earth's atmosphere, where the planets and stars are." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("weight", new Dictionary<string, object> { { "file", "weight" }, { "display", "weight" }, { "definition", "A measurement of how heavy something is." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("planet", new Dictionary<string, object> { { "file", "planet" }, { "display", "planet" }, { "definition", "The Earth is a planet. Planets follow a path around the sun." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("weigh", new Dictionary<string, object> { { "file", "weigh" }, { "display", "weigh" }, { "definition", "To measure how heavy something is." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("automatically", new Dictionary<string, object> { { "file", "automatically" }, { "display", "automatically" }, { "definition", "When something happens without making it happen." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // "gravity" is also added by the DS 2010 method with identical data, so these two sets
            // cannot be added to one dictionary through Add.
            d.Add("gravity", new Dictionary<string, object> { { "file", "gravity" }, { "display", "gravity" }, { "definition", "A force that pulls objects toward a planet or star." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("surface", new Dictionary<string, object> { { "file", "surface" }, { "display", "surface" }, { "definition", "The top or outer layer of an object. " }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The only inflected key in DS 2009: "measures" is a verb with root true, and file and
            // display use "measure".
            d.Add("measures", new Dictionary<string, object> { { "file", "measure" }, { "display", "measure" }, { "definition", "To find the length or weight of something." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", true } });
            // The synonym "enormous" has no entry in these sets, so a reader of extra gets only
            // the word stored in detail.
            d.Add("gigantic", new Dictionary<string, object> { { "file", "gigantic" }, { "display", "gigantic" }, { "definition", "Very big." }, { "part", "adjective" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "enormous" } } }, { "root", false }, { "icon", false } });
            // An antonym entry with icon true. Extra and icon are set independently of each other.
            d.Add("float", new Dictionary<string, object> { { "file", "float" }, { "display", "float" }, { "definition", "To stay up in the air or on top of water." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "sink" } } }, { "root", false }, { "icon", true } });
            d.Add("astronaut", new Dictionary<string, object> { { "file", "astronaut" }, { "display", "astronaut" }, { "definition", "Someone who travels in space." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
        }

        /// <summary>
        /// All the glossary data for DS 2010.
        /// </summary>
        /// <param name="d">The dictionary to add it to.</param>
        private static void GetGlossaryWordsForDS2010(Dictionary<string, object> d)
        {
            // Keys are lowercase even for proper nouns: the key is "england" while display
            // restores the capital "England".
            d.Add("england", new Dictionary<string, object> { { "file", "england" }, { "display", "England" }, { "definition", "A country in Europe." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("although", new Dictionary<string, object> { { "file", "although" }, { "display", "although" }, { "definition", "A transition word that tells you an opposite idea is coming." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Like "although", this transition phrase has part misc and extra null. Its file drops
            // the space ("eventhough").
            d.Add("even though", new Dictionary<string, object> { { "file", "eventhough" }, { "display", "even though" }, { "definition", "Transition words that tell you an opposite idea is coming." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("star student", new Dictionary<string, object> { { "file", "starstudent" }, { "display", "star student" }, { "definition", "Someone who does very well in school." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // For this multi-word verb phrase, the key "paying attention" is the inflected form,
            // while file ("payattention") and display use the base phrase. Root is true and an
            // idiom extra is set.
            d.Add("paying attention", new Dictionary<string, object> { { "file", "payattention" }, { "display", "pay attention" }, { "definition", "To focus on someone or something." }, { "part", "verb" }, { "extra", new Dictionary <string, object>{ {"type", "idiom" }, {"detail", "" } } }, { "root", true }, { "icon", false } });
            d.Add("often", new Dictionary<string, object> { { "file", "often" }, { "display", "often" }, { "definition", "Almost always." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // "discoveries" (noun, root false, shown as "discovery") and the next entry
            // "discovered" (verb, root true, shown as "discover") are separate keys with different
            // file values. Part and root follow the word's role in the text, not its shared stem.
            d.Add("discoveries", new Dictionary<string, object> { { "file", "discovery" }, { "display", "discovery" }, { "definition", "Something that you found or saw for the first time." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("discovered", new Dictionary<string, object> { { "file", "discover" }, { "display", "discover" }, { "definition", "To find a new place or to figure something out for the first time." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("college", new Dictionary<string, object> { { "file", "college" }, { "display", "college" }, { "definition", "A school you go to after high school." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("serious", new Dictionary<string, object> { { "file", "serious" }, { "display", "serious" }, { "definition", "Dangerous or bad." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("disease", new Dictionary<string, object> { { "file", "disease" }, { "display", "disease" }, { "definition", "Something that makes you very sick." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("plague", new Dictionary<string, object> { { "file", "plague" }, { "display", "plague" }, { "definition", "Any sickness that many people get at the same time." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // "millions" keeps the plural in key, file and display, unlike the other plural nouns
            // here that map to a singular.
            d.Add("millions", new Dictionary<string, object> { { "file", "millions" }, { "display", "millions" }, { "definition", "A very large number; more than thousands." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("spreading", new Dictionary<string, object> { { "file", "spread" }, { "display", "spread" }, { "definition", "To move out over a large area." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("developing", new Dictionary<string, object> { { "file", "develop" }, { "display", "develop" }, { "definition", "To grow or become better." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // Another inflected verb key: "created" becomes file and display "create" with root
            // true.
            d.Add("created", new Dictionary<string, object> { { "file", "create" }, { "display", "create" }, { "definition", "To make something." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("advanced", new Dictionary<string, object> { { "file", "advanced" }, { "display", "advanced" }, { "definition", "Very modern or better than normal." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("calculus", new Dictionary<string, object> { { "file", "calculus" }, { "display", "calculus" }, { "definition", "A high level of math that is used to solve difficult problems in science and engineering." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // This is the second addition of "gravity", with the same data as DS 2009, so the two
            // sets collide in one dictionary.
            d.Add("gravity", new Dictionary<string, object> { { "file", "gravity" }, { "display", "gravity" }, { "definition", "A force that pulls objects toward a planet or star." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // A phrase with part misc and extra null. It is not given the idiom extra that "no
            // luck" has, so extra is set per entry rather than derived from part.
            d.Add("instead of", new Dictionary<string, object> { { "file", "insteadof" }, { "display", "instead of" }, { "definition", "A phrase that means you are replacing one thing with another." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("explained", new Dictionary<string, object> { { "file", "explain" }, { "display", "explain" }, { "definition", "To say something in a way that is easy to understand." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("amazed", new Dictionary<string, object> { { "file", "amaze" }, { "display", "amaze" }, { "definition", "To surprise someone in a good way." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("professors", new Dictionary<string, object> { { "file", "professor" }, { "display", "professor" }, { "definition", "Someone who teaches at a college." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The plural key "scholarships" maps to the singular "scholarship" with root false,
            // following the noun pattern seen in DS 2007.
            d.Add("scholarships", new Dictionary<string, object> { { "file", "scholarship" }, { "display", "scholarship" }, { "definition", "Money you are given to pay for college." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("famous", new Dictionary<string, object> { { "file", "famous" }, { "display", "famous" }, { "definition", "Well-known; when everybody knows you." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // This singular "scientist" key sits alongside the plural "scientists" in DS 2007.
            // Both share file "scientist" and the same definition, and their keys differ, so they
            // do not collide.
            d.Add("scientist", new Dictionary<string, object> { { "file", "scientist" }, { "display", "scientist" }, { "definition", "Someone who researches and experiments to understand the world around us." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
        }
    }
}
