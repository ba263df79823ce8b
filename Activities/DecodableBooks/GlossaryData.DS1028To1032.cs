/*
 * Fills a caller-supplied dictionary with glossary entries for one of five word sets, one static
 * method per set. Each entry is keyed by a word or phrase, and its value is a new nested
 * Dictionary<string, object> with the same seven keys. Four of those keys hold strings: file,
 * display, definition and part. The extra key holds either null or a small dictionary of type and
 * detail, and root and icon hold boxed bools. The methods share no state and return nothing, so
 * their only effect is on the dictionary passed in. Dictionary.Add throws ArgumentException on a
 * key that is already present, so each method needs a dictionary holding none of its keys, and
 * calling one method twice on the same dictionary fails.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks {

    public partial class GlossaryData {
        /// <summary>
        /// Adds seven entries. The keys are inflected or plain forms of the word, while display
        /// holds the base form: hatching maps to hatch and slithers to slither, and both have root
        /// set to true. Across all five methods, root is true only on verb entries whose key
        /// differs from display. The d argument must not be null, because the first Add would then
        /// throw NullReferenceException. Every key is lowercase, so whether a capitalized lookup
        /// such as Hatching matches depends on the comparer the caller's dictionary was built with.
        /// </summary>
        static void GetGlossaryWordsForDS1028(Dictionary<string, object> d) {
            // Only two entries in these five methods set icon to true: hatching here and odometer
            // in the DS1030 set. Values are stored as object, so reading icon or root means
            // unboxing to bool.
            d.Add("hatching", new Dictionary<string, object> {{"file", "hatch"}, {"display", "hatch"}, {"definition", "To break out of an egg."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",true}});
            d.Add("rainforest", new Dictionary<string, object> {{"file", "rainforest"}, {"display", "rainforest"}, {"definition", "A thick forest that gets a large amount of rain every year."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("foliage", new Dictionary<string, object> {{"file", "foliage"}, {"display", "foliage"}, {"definition", "Green leaves and plants."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            // When extra is not null, it is a nested Dictionary<string, object> holding type and
            // detail strings. Here type is synonym and detail is a single word. Most entries, such
            // as foliage just above, store null instead, so any read of extra has to check for
            // null before casting it to a dictionary.
            d.Add("slithers", new Dictionary<string, object> {{"file", "slither"}, {"display", "slither"}, {"definition", "To slide along the ground like a snake."}, {"part", "verb"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "snake"}}}, {"root",true}, {"icon",false}});
            // Cozy and comfy refer to each other through their extra details and share the same
            // definition text. Both keys are added in this same method, so following either
            // synonym leads to a key that is present once this method has run.
            d.Add("cozy", new Dictionary<string, object> {{"file", "cozy"}, {"display", "cozy"}, {"definition", "Comfortable."}, {"part", "adjective"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "comfy"}}}, {"root",false}, {"icon",false}});
            d.Add("canopy", new Dictionary<string, object> {{"file", "canopy"}, {"display", "canopy"}, {"definition", "The leaves and branches of trees that make a roof in the forest."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("comfy", new Dictionary<string, object> {{"file", "comfy"}, {"display", "comfy"}, {"definition", "Comfortable."}, {"part", "adjective"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "cozy"}}}, {"root",false}, {"icon",false}});
        }

        /// <summary>
        /// Adds eighteen entries. A base form and its inflected form can both be keys. Collect and
        /// collected, like volunteer and volunteered, carry the same file, display and definition
        /// and differ only in root: it is false on the base key and true on the inflected one.
        /// Within this method no key repeats, so a single call on an empty dictionary completes
        /// without throwing.
        /// </summary>
        static void GetGlossaryWordsForDS1029(Dictionary<string, object> d) {
            // Multi-word keys keep their space. The file value is not always the display with
            // spaces removed: charity work uses file charity, while food drive below uses
            // fooddrive. Code needing the file value must therefore read it from the entry rather
            // than derive it from the key or display.
            d.Add("charity work", new Dictionary<string, object> {{"file", "charity"}, {"display", "charity work"}, {"definition", "The kind of work that gives help to people who need it."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("collect", new Dictionary<string, object> {{"file", "collect"}, {"display", "collect"}, {"definition", "To gather information or things."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            // Each entry is built from its own dictionary literal, so collected and collect hold
            // two separate objects even though every value matches. Changing one at runtime leaves
            // the other unchanged.
            d.Add("collected", new Dictionary<string, object> {{"file", "collect"}, {"display", "collect"}, {"definition", "To gather information or things."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("donate", new Dictionary<string, object> {{"file", "donate"}, {"display", "donate"}, {"definition", "To give for free."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("food drive", new Dictionary<string, object> {{"file", "fooddrive"}, {"display", "food drive"}, {"definition", "An event where people bring food to give to those who need it."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("compete", new Dictionary<string, object> {{"file", "compete"}, {"display", "compete"}, {"definition", "To try and win or do better than another person or team."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("assigned", new Dictionary<string, object> {{"file", "assign"}, {"display", "assign"}, {"definition", "To give someone a job to do."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("section", new Dictionary<string, object> {{"file", "section"}, {"display", "section"}, {"definition", "An area or part of something bigger; a piece."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("introduced", new Dictionary<string, object> {{"file", "introduce"}, {"display", "introduce"}, {"definition", "To tell someone what your name is when you meet for the first time."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("decided", new Dictionary<string, object> {{"file", "decide"}, {"display", "decide"}, {"definition", "To choose something."}, {"part", "verb"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "determine"}}}, {"root",true}, {"icon",false}});
            d.Add("spotlight", new Dictionary<string, object> {{"file", "spotlight"}, {"display", "spotlight"}, {"definition", "A bright light that shines on things; also means the focus or center of attention."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("toured", new Dictionary<string, object> {{"file", "tour"}, {"display", "tour"}, {"definition", "A trip through a place to see it. You could take a tour through a museum."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("offered", new Dictionary<string, object> {{"file", "offer"}, {"display", "offer"}, {"definition", "To say you are willing to do something."}, {"part", "verb"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "propose"}}}, {"root",true}, {"icon",false}});
            // The part value is a plain string with no checking. Across these methods it takes the
            // values verb, noun, adjective and, for one entry, misc.
            d.Add("double", new Dictionary<string, object> {{"file", "double"}, {"display", "double"}, {"definition", "Twice as much."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("volunteer", new Dictionary<string, object> {{"file", "volunteer"}, {"display", "volunteer"}, {"definition", "To agree to do a job or help someone without getting paid."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("volunteered", new Dictionary<string, object> {{"file", "volunteer"}, {"display", "volunteer"}, {"definition", "To agree to do a job or help someone without getting paid."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("organize", new Dictionary<string, object> {{"file", "organize"}, {"display", "organize"}, {"definition", "To put something in order."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("national", new Dictionary<string, object> {{"file", "national"}, {"display", "national"}, {"definition", "Having to do with the whole country."}, {"part", "adjective"}, {"extra", null}, {"root",false}, {"icon",false}});
        }

        /// <summary>
        /// Adds twenty-one entries. Plural noun keys such as memberships and articles map to
        /// singular display and file forms but keep root false. So root does not mark every key
        /// that differs from display: in these tables it is true only for verb forms such as
        /// published and attached.
        /// </summary>
        static void GetGlossaryWordsForDS1030(Dictionary<string, object> d) {
            d.Add("colonial", new Dictionary<string, object> {{"file", "colonial"}, {"display", "colonial"}, {"definition", "Describes a time when a territory is ruled by another country."}, {"part", "adjective"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("community", new Dictionary<string, object> {{"file", "community"}, {"display", "community"}, {"definition", "A group of people who live together in the same place."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("improve", new Dictionary<string, object> {{"file", "improve"}, {"display", "improve"}, {"definition", "To make something better."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("memberships", new Dictionary<string, object> {{"file", "membership"}, {"display", "membership"}, {"definition", "Something that makes you a member of a group or club."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            // This definition string ends with a space after the full stop, and the value is
            // stored exactly as written.
            d.Add("published", new Dictionary<string, object> {{"file", "publish"}, {"display", "publish"}, {"definition", "To put your writing in a magazine or book so that others can read it. "}, {"part", "verb"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "print"}}}, {"root",true}, {"icon",false}});
            d.Add("articles", new Dictionary<string, object> {{"file", "article"}, {"display", "article"}, {"definition", "Writing that is informative; found in a newspaper or magazine."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("provide", new Dictionary<string, object> {{"file", "provide"}, {"display", "provide"}, {"definition", "To give something to someone because they want or need it."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            // The DS1029 method adds this same volunteer key with identical values. Because Add
            // throws on a duplicate key, filling one dictionary from both DS1029 and DS1030 throws
            // ArgumentException when the second volunteer is added. Any entries that method added
            // before volunteer stay in the dictionary.
            d.Add("volunteer", new Dictionary<string, object> {{"file", "volunteer"}, {"display", "volunteer"}, {"definition", "To agree to do a job or help someone without getting paid."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("attached", new Dictionary<string, object> {{"file", "attach"}, {"display", "attach"}, {"definition", "To make two things stick together."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            // Odometer is the second and last entry with icon set to true. It is a noun with root
            // false, so icon is set independently of root and part.
            d.Add("odometer", new Dictionary<string, object> {{"file", "odometer"}, {"display", "odometer"}, {"definition", "An instrument in a vehicle that measures how many miles it has traveled."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",true}});
            d.Add("efficient", new Dictionary<string, object> {{"file", "efficient"}, {"display", "efficient"}, {"definition", "Describes something that doesn't waste time or money."}, {"part", "adjective"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("model", new Dictionary<string, object> {{"file", "model"}, {"display", "model"}, {"definition", "A good example of something; people want to copy it."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            // A noun can carry a synonym extra too; extra is not limited to verbs or adjectives.
            // The detail here is a single word, as in the other synonym entries.
            d.Add("permission", new Dictionary<string, object> {{"file", "permission"}, {"display", "permission"}, {"definition", "Allowed to do something."}, {"part", "noun"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "authorization"}}}, {"root",false}, {"icon",false}});
            d.Add("government", new Dictionary<string, object> {{"file", "government"}, {"display", "government"}, {"definition", "A group of people that make laws and lead a nation."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("publisher", new Dictionary<string, object> {{"file", "publisher"}, {"display", "publisher"}, {"definition", "A person who makes newspapers, magazines, or books."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("statesman", new Dictionary<string, object> {{"file", "statesman"}, {"display", "statesman"}, {"definition", "A government leader."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("diplomat", new Dictionary<string, object> {{"file", "diplomat"}, {"display", "diplomat"}, {"definition", "A leader who works with other countries."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("good citizen", new Dictionary<string, object> {{"file", "goodcitizen"}, {"display", "good citizen"}, {"definition", "Someone who lives in the community and helps keep it nice, safe, and clean."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("common good", new Dictionary<string, object> {{"file", "commongood"}, {"display", "common good"}, {"definition", "What is good for everybody."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("accomplish", new Dictionary<string, object> {{"file", "accomplish"}, {"display", "accomplish"}, {"definition", "To complete or do something great."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("public", new Dictionary<string, object> {{"file", "public"}, {"display", "public"}, {"definition", "Describes something anyone can use."}, {"part", "adjective"}, {"extra", null}, {"root",false}, {"icon",false}});
        }

        /// <summary>
        /// Adds fifteen entries. Singular and plural keys come in pairs with matching values,
        /// including the extra dictionary: opinion and opinions, exaggeration and exaggerations,
        /// tall tale and tall tales. A lookup therefore finds the same definition under either
        /// form, though each form still holds its own nested objects.
        /// </summary>
        static void GetGlossaryWordsForDS1031(Dictionary<string, object> d) {
            d.Add("opinion", new Dictionary<string, object> {{"file", "opinion"}, {"display", "opinion"}, {"definition", "A belief or idea about something. It is not a fact and cannot be proven."}, {"part", "noun"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "belief"}}}, {"root",false}, {"icon",false}});
            d.Add("opinions", new Dictionary<string, object> {{"file", "opinion"}, {"display", "opinion"}, {"definition", "A belief or idea about something. It is not a fact and cannot be proven."}, {"part", "noun"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "belief"}}}, {"root",false}, {"icon",false}});
            // A synonym detail can be a whole phrase with spaces, as stretch the truth shows here.
            // It is not limited to one word, so code splitting or matching details must allow for
            // spaces.
            d.Add("exaggeration", new Dictionary<string, object> {{"file", "exaggeration"}, {"display", "exaggeration"}, {"definition", "A story or detail that makes something bigger or more important than it really is."}, {"part", "noun"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "stretch the truth"}}}, {"root",false}, {"icon",false}});
            d.Add("exaggerations", new Dictionary<string, object> {{"file", "exaggeration"}, {"display", "exaggeration"}, {"definition", "A story or detail that makes something bigger or more important than it really is."}, {"part", "noun"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "stretch the truth"}}}, {"root",false}, {"icon",false}});
            d.Add("tall tale", new Dictionary<string, object> {{"file", "talltale"}, {"display", "tall tale"}, {"definition", "A story that is funny because the events and characters are exaggerated."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("tall tales", new Dictionary<string, object> {{"file", "talltale"}, {"display", "tall tale"}, {"definition", "A story that is funny because the events and characters are exaggerated."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            // Extra has type antonym here rather than synonym, while detail still holds the
            // related word, traitor. Code that shows extra has to branch on type to label the
            // relation correctly.
            d.Add("patriot", new Dictionary<string, object> {{"file", "patriot"}, {"display", "patriot"}, {"definition", "Someone who loves his or her country and will fight for it."}, {"part", "noun"}, {"extra", new Dictionary<string, object> {{"type", "antonym"}, {"detail", "traitor"}}}, {"root",false}, {"icon",false}});
            d.Add("congressman", new Dictionary<string, object> {{"file", "congressman"}, {"display", "congressman"}, {"definition", "Someone who represents the people of a state when making laws."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("average", new Dictionary<string, object> {{"file", "average"}, {"display", "average"}, {"definition", "Normal; like most people."}, {"part", "adjective"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "ordinary"}}}, {"root",false}, {"icon",false}});
            d.Add("squirmed", new Dictionary<string, object> {{"file", "squirm"}, {"display", "squirm"}, {"definition", "To twist your body from side to side because you are uncomfortable or want to get free from something."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("noticed", new Dictionary<string, object> {{"file", "notice"}, {"display", "notice"}, {"definition", "To see, hear, or touch something."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("cattle driver", new Dictionary<string, object> {{"file", "cattledriver"}, {"display", "cattle driver"}, {"definition", "A person who moves cattle from place to place."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("legendary", new Dictionary<string, object> {{"file", "legendary"}, {"display", "legendary"}, {"definition", "Very famous. "}, {"part", "adjective"}, {"extra", null}, {"root",false}, {"icon",false}});
            // This is the only entry in these methods whose part is misc. The key is a two-word
            // transition, and its file value joins the words as butunlike.
            d.Add("but unlike", new Dictionary<string, object> {{"file", "butunlike"}, {"display", "but unlike"}, {"definition", "A transition that introduces an opposite or contrasting idea."}, {"part", "misc"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("explorer", new Dictionary<string, object> {{"file", "explorer"}, {"display", "explorer"}, {"definition", "Someone who discovers new lands."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
        }

        /// <summary>
        /// Adds twenty-three entries, mixing past-tense verb keys with root true (ached,
        /// challenged, glared, lassoed, heading) and plain nouns, verbs and adjectives with root
        /// false. Plural adventures repeats the values of adventure with root false, following the
        /// same pattern as the plural nouns in the DS1030 and DS1031 sets.
        /// </summary>
        static void GetGlossaryWordsForDS1032(Dictionary<string, object> d) {
            d.Add("ached", new Dictionary<string, object> {{"file", "ache"}, {"display", "ache"}, {"definition", "To feel pain in a part of your body."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("adventure", new Dictionary<string, object> {{"file", "adventure"}, {"display", "adventure"}, {"definition", "An exciting experience that could be dangerous or strange."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("adventures", new Dictionary<string, object> {{"file", "adventure"}, {"display", "adventure"}, {"definition", "An exciting experience that could be dangerous or strange."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("boaster", new Dictionary<string, object> {{"file", "boaster"}, {"display", "boaster"}, {"definition", "Someone who brags or talks like he or she is better at something."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("challenged", new Dictionary<string, object> {{"file", "challenge"}, {"display", "challenge"}, {"definition", "To ask someone to compete against you."}, {"part", "verb"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "dare"}}}, {"root",true}, {"icon",false}});
            // The definition contains literal double quotes written with backslash escapes, so the
            // stored text includes the quote marks around the word.
            d.Add("gal", new Dictionary<string, object> {{"file", "gal"}, {"display", "gal"}, {"definition", "Slang for \"girl.\""}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("glared", new Dictionary<string, object> {{"file", "glare"}, {"display", "glare"}, {"definition", "To stare at someone angrily."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("investigate", new Dictionary<string, object> {{"file", "investigate"}, {"display", "investigate"}, {"definition", "To look for an answer to something by collecting facts and information. "}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            // Outjump, outdance and outlasso are separate keys, each with its own definition.
            // Lassoed further down maps to lasso with root true, so lasso and outlasso are
            // unrelated entries.
            d.Add("outjump", new Dictionary<string, object> {{"file", "outjump"}, {"display", "outjump"}, {"definition", "To jump higher than someone else."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("outdance", new Dictionary<string, object> {{"file", "outdance"}, {"display", "outdance"}, {"definition", "To dance better than someone else."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("outlasso", new Dictionary<string, object> {{"file", "outlasso"}, {"display", "outlasso"}, {"definition", "To lasso better than someone else."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("spunk", new Dictionary<string, object> {{"file", "spunk"}, {"display", "spunk"}, {"definition", "Energy or courage."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("talented", new Dictionary<string, object> {{"file", "talented"}, {"display", "talented"}, {"definition", "Describes a person with skill and ability to do something. "}, {"part", "adjective"}, {"extra", new Dictionary<string, object> {{"type", "antonym"}, {"detail", "untalented"}}}, {"root",false}, {"icon",false}});
            // Heading is a verb key ending in ing that maps to display head with root true, the
            // same way hatching maps to hatch in the DS1028 set.
            d.Add("heading", new Dictionary<string, object> {{"file", "head"}, {"display", "head"}, {"definition", "To move toward something. To head in a direction."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("panther", new Dictionary<string, object> {{"file", "panther"}, {"display", "panther"}, {"definition", "A large black cat found in the wild; a cougar."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("lassoed", new Dictionary<string, object> {{"file", "lasso"}, {"display", "lasso"}, {"definition", "To use a rope to catch or grab hold of things."}, {"part", "verb"}, {"extra", null}, {"root",true}, {"icon",false}});
            d.Add("refuse", new Dictionary<string, object> {{"file", "refuse"}, {"display", "refuse"}, {"definition", "To say no to something."}, {"part", "verb"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("rescuer", new Dictionary<string, object> {{"file", "rescuer"}, {"display", "rescuer"}, {"definition", "Someone who saves another person from harm or danger."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
            d.Add("snooze", new Dictionary<string, object> {{"file", "snooze"}, {"display", "snooze"}, {"definition", "A short sleep or nap."}, {"part", "noun"}, {"extra", new Dictionary<string, object> {{"type", "synonym"}, {"detail", "nap"}}}, {"root",false}, {"icon",false}});
            d.Add("sore", new Dictionary<string, object> {{"file", "sore"}, {"display", "sore"}, {"definition", "Describes the feeling when part of your body hurts."}, {"part", "adjective"}, {"extra", null}, {"root",false}, {"icon",false}});
            // The key is the past-tense phrase got hitched, while display and file use get hitched
            // and gethitched, with root true as for the single-word verbs. Extra has type idiom,
            // and detail is an empty string rather than null, so only a null check on extra itself
            // tells entries without extra apart.
            d.Add("got hitched", new Dictionary<string, object> {{"file", "gethitched"}, {"display", "get hitched"}, {"definition", "To get married."}, {"part", "verb"}, {"extra", new Dictionary<string, object> {{"type", "idiom"}, {"detail", ""}}}, {"root",true}, {"icon",false}});
            // The hyphen stays in both the key and display, and file drops it, giving lovestruck.
            d.Add("love-struck", new Dictionary<string, object> {{"file", "lovestruck"}, {"display", "love-struck"}, {"definition", "Describes someone who is in love."}, {"part", "adjective"}, {"extra", null}, {"root",false}, {"icon",false}});
            // File drops more than the hyphens here: ear-to-ear grin becomes eargrin, keeping only
            // the first and last words. This is another case where file cannot be rebuilt from
            // display by a fixed rule.
            d.Add("ear-to-ear grin", new Dictionary<string, object> {{"file", "eargrin"}, {"display", "ear-to-ear grin"}, {"definition", "A big smile that stretches from one ear to the other."}, {"part", "noun"}, {"extra", null}, {"root",false}, {"icon",false}});
        }
    }
}
