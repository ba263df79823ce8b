/*
 * Fills caller-supplied dictionaries with glossary entries for six books, DS2001 through DS2006,
 * using one private static method per book. Each method adds entries keyed by a word or phrase as
 * it is written in the text. Each value is a fresh nested dictionary with the same seven keys:
 * file, display, definition, part, extra, root and icon. The methods return nothing and keep no
 * state, so all output lands in the dictionary d that the calling GlossaryData code passes in.
 * Some words appear in more than one book as separate copies, so some pairs of methods cannot fill
 * the same dictionary without a duplicate-key exception.
 */
using System;
using System.Collections.Generic; // Enables Dictionaries.
using System.Linq; // Enables List sorting.
using System.Xml.Linq; // Enables XDocument.

namespace Imagine.Activities.DecodableBooks
{
    public partial class GlossaryData
    {
        /// <summary>
        /// Adds 17 entries for DS2001 to d. d must not be null, because every step calls d.Add on
        /// it. Dictionary.Add throws ArgumentException when the key already exists, so d must not
        /// already hold any of these words. Calling this method twice on one dictionary therefore
        /// fails at "secret", the first Add, with nothing added. The "secret" entry here is tagged
        /// as a noun, with root and icon both false.
        /// </summary>
        private static void GetGlossaryWordsForDS2001(Dictionary<String, Object> d)
        {
            // Add glossary words here.
            d.Add("secret", new Dictionary<String, Object> { { "file", "secret" }, { "display", "secret" }, { "definition", "Describes something that only a few people know." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The key is the form the text uses ("scooting"), while file and display hold the base
            // form "scoot". Root is set to true for this key-to-base mapping.
            d.Add("scooting", new Dictionary<String, Object> { { "file", "scoot" }, { "display", "scoot" }, { "definition", "To move quickly in little bursts of speed." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // The irregular plural "feet" maps to "foot", with root true, so display cannot be
            // found by trimming a suffix from the key. The apostrophe in "man's" needs no escaping
            // inside a double-quoted C# string. Icon is true here, unlike most entries in this
            // method.
            d.Add("feet", new Dictionary<String, Object> { { "file", "foot" }, { "display", "foot" }, { "definition", "A unit of measure, about as long as a man's foot. There are twelve inches in a foot and three feet in a yard." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", true } });
            // Extra is not null here: it is its own dictionary whose type "antonym" and detail
            // "whisper" name the opposite word. The "whispered" entry in DS2006 points back at
            // "holler", but that link exists only as matching text and nothing checks it.
            d.Add("holler", new Dictionary<String, Object> { { "file", "holler" }, { "display", "holler" }, { "definition", "To yell or speak loudly." }, { "part", "verb" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "whisper" } } }, { "root", false }, { "icon", false } });
            // Synonym pairs are written in both directions by hand: this entry names "slither",
            // and the "slithered" entry below names "snake". Changing one does not change the
            // other.
            d.Add("snaked", new Dictionary<String, Object> { { "file", "snake" }, { "display", "snake" }, { "definition", "To move like a snake." }, { "part", "verb" }, { "extra", new Dictionary<String, Object> { { "type", "synonym" }, { "detail", "slither" } } }, { "root", true }, { "icon", false } });
            // Keys can hold spaces, and the file value "barelymake" is not display with its spaces
            // removed. Code that needs the file name must read the file field, not build it from
            // display. Idiom entries carry an extra whose detail holds no text.
            d.Add("barely make out", new Dictionary<String, Object> { { "file", "barelymake" }, { "display", "barely make out" }, { "definition", "To see something, but not very well." }, { "part", "verb" }, { "extra", new Dictionary<String, Object> { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
            d.Add("dash", new Dictionary<String, Object> { { "file", "dash" }, { "display", "dash" }, { "definition", "To run a short distance quickly." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("slithered", new Dictionary<String, Object> { { "file", "slither" }, { "display", "slither" }, { "definition", "To slide along the ground like a snake." }, { "part", "verb" }, { "extra", new Dictionary<String, Object> { { "type", "synonym" }, { "detail", "snake" } } }, { "root", true }, { "icon", false } });
            // Each \" escape puts a literal double quote into the definition. Multiword phrases
            // such as this one use part "misc" rather than a word class.
            d.Add("sure enough", new Dictionary<String, Object> { { "file", "sureenough" }, { "display", "sure enough" }, { "definition", "An idiom that means \"just what I expected.\"" }, { "part", "misc" }, { "extra", new Dictionary<String, Object> { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
            d.Add("narrow", new Dictionary<String, Object> { { "file", "narrow" }, { "display", "narrow" }, { "definition", "Thin or skinny." }, { "part", "adjective" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "wide" } } }, { "root", false }, { "icon", false } });
            d.Add("entrance", new Dictionary<String, Object> { { "file", "entrance" }, { "display", "entrance" }, { "definition", "A door or opening that you go through to get inside something." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("ancient", new Dictionary<String, Object> { { "file", "ancient" }, { "display", "ancient" }, { "definition", "Describes something that is very, very old." }, { "part", "adjective" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "modern" } } }, { "root", false }, { "icon", false } });
            d.Add("gasped", new Dictionary<String, Object> { { "file", "gasp" }, { "display", "gasp" }, { "definition", "To take a quick, short breath in when you are surprised." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // Root is false even though the key "petroglyphs" differs from display "petroglyph".
            // The flag is set per entry and is not derived from whether key and display differ.
            // DS2002 adds this same key with the same values, so those two methods collide on one
            // dictionary.
            d.Add("petroglyphs", new Dictionary<String, Object> { { "file", "petroglyph" }, { "display", "petroglyph" }, { "definition", "A picture scratched on rocks by people who lived long ago to tell a story." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("awesome", new Dictionary<String, Object> { { "file", "awesome" }, { "display", "awesome" }, { "definition", "Very good; amazing." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The file value "btw" shares no spelling with the display text. Any lookup of file by
            // display would miss it.
            d.Add("by the way", new Dictionary<String, Object> { { "file", "btw" }, { "display", "by the way" }, { "definition", "An idiom that means \"I have something more to say.\"" }, { "part", "misc" }, { "extra", new Dictionary<String, Object> { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
            // The key contains an apostrophe and is matched as written. Extra is null here, so
            // readers of extra must handle both null and a nested dictionary.
            d.Add("you're out", new Dictionary<String, Object> { { "file", "youreout" }, { "display", "you're out" }, { "definition", "Short for \"you're out of the game,\" or \"you lost.\" If it is the game hide and seek, it means that someone caught you." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds 12 entries for DS2002 to d, with the same preconditions as DS2001. "static private"
        /// is the same as "private static". Its first entry, "petroglyphs", repeats DS2001's entry
        /// exactly, so running both methods into one dictionary throws ArgumentException at that
        /// Add.
        /// </summary>
        static private void GetGlossaryWordsForDS2002(Dictionary<String, Object> d)
        {
            // Add glossary words here.
            d.Add("petroglyphs", new Dictionary<String, Object> { { "file", "petroglyph" }, { "display", "petroglyph" }, { "definition", "A picture scratched on rocks by people who lived long ago to tell a story." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("suppose", new Dictionary<String, Object> { { "file", "suppose" }, { "display", "suppose" }, { "definition", "To think or believe something, although you are not sure." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The key and display are both the plural "thousands", with root false. Not every
            // plural is reduced to a singular display form.
            d.Add("thousands", new Dictionary<String, Object> { { "file", "thousands" }, { "display", "thousands" }, { "definition", "A very large number of years or things. For example, \"thousands of years\" or \"thousands of people.\"" }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", true } });
            // The file value "scratchP" differs from display "scratch", which is why file and
            // display are stored separately and not derived from each other.
            d.Add("scratched", new Dictionary<String, Object> { { "file", "scratchP" }, { "display", "scratch" }, { "definition", "To make a mark on something by dragging something sharp against it." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", true } });
            d.Add("history", new Dictionary<String, Object> { { "file", "history" }, { "display", "history" }, { "definition", "Things that happened in the past." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("adventures", new Dictionary<String, Object> { { "file", "adventure" }, { "display", "adventure" }, { "definition", "An exciting experience that could be dangerous or strange." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("clear", new Dictionary<String, Object> { { "file", "clear" }, { "display", "clear" }, { "definition", "Clean or easy to see and understand." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The past tense "disappeared" maps to base "disappear", with root true, in the same
            // pattern as "gasped" to "gasp" in DS2001.
            d.Add("disappeared", new Dictionary<String, Object> { { "file", "disappear" }, { "display", "disappear" }, { "definition", "To vanish or go away." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("erode", new Dictionary<String, Object> { { "file", "erode" }, { "display", "erode" }, { "definition", "When little pieces break off of something until it gets smaller and smaller." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", true } });
            // The definition refers to petroglyphs, the word this book's first entry defines.
            d.Add("damage", new Dictionary<String, Object> { { "file", "damage" }, { "display", "damage" }, { "definition", "To hurt or cause harm to something. If people damage a petroglyph too much, it is destroyed." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("destroyed", new Dictionary<String, Object> { { "file", "destroy" }, { "display", "destroy" }, { "definition", "To damage something so badly that it cannot be used anymore." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // The key here is "protected", with root true and extra null. DS2003 adds "protect" as
            // a separate key with an antonym attached, so the two keys do not collide, and the two
            // entries carry different extra data.
            d.Add("protected", new Dictionary<String, Object> { { "file", "protect" }, { "display", "protect" }, { "definition", "To keep something safe." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
        }

        /// <summary>
        /// Adds 13 entries for DS2003 to d. It holds both "attacking" and "attack", which are
        /// different keys sharing the file "attack". File values may repeat within one dictionary;
        /// only the outer keys must be unique. "poisonous" and "attack" also appear in DS2004, so
        /// this method and DS2004 cannot share a dictionary.
        /// </summary>
        static private void GetGlossaryWordsForDS2003(Dictionary<String, Object> d)
        {
            // Add glossary words here.
            d.Add("developed", new Dictionary<String, Object> { { "file", "develop" }, { "display", "develop" }, { "definition", "To grow or become better." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // "protect" and "attacking" name each other as antonyms inside this method. The detail
            // text "attack" matches both the file and display of the "attack" entry further down.
            d.Add("protect", new Dictionary<String, Object> { { "file", "protect" }, { "display", "protect" }, { "definition", "To keep something safe." }, { "part", "verb" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "attack" } } }, { "root", false }, { "icon", false } });
            // The file value "escapeDEM" is not the display text. Use it as it stands when
            // renaming or moving any file it refers to.
            d.Add("escape", new Dictionary<String, Object> { { "file", "escapeDEM" }, { "display", "escape" }, { "definition", "To get away from something bad." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The inflected key "attacking" maps to display "attack" with root true. The bare
            // "attack" entry in this method keeps root false.
            d.Add("attacking", new Dictionary<String, Object> { { "file", "attack" }, { "display", "attack" }, { "definition", "To start a fight so you can hurt someone." }, { "part", "verb" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "protect" } } }, { "root", true }, { "icon", false } });
            // Antonym details such as "different" need not be glossary keys themselves, since
            // nothing here checks that detail names an existing entry.
            d.Add("similar", new Dictionary<String, Object> { { "file", "similar" }, { "display", "similar" }, { "definition", "Almost the same." }, { "part", "adjective" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "different" } } }, { "root", false }, { "icon", false } });
            d.Add("camouflage", new Dictionary<String, Object> { { "file", "camouflage" }, { "display", "camouflage" }, { "definition", "A way of hiding something by making it look like its surroundings." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("invisible", new Dictionary<String, Object> { { "file", "invisible" }, { "display", "invisible" }, { "definition", "Describes something that can't be seen." }, { "part", "adjective" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "visible" } } }, { "root", false }, { "icon", false } });
            d.Add("difficult", new Dictionary<String, Object> { { "file", "difficult" }, { "display", "difficult" }, { "definition", "Describes something that is hard to do." }, { "part", "adjective" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "easy" } } }, { "root", false }, { "icon", false } });
            d.Add("tools", new Dictionary<String, Object> { { "file", "tool" }, { "display", "tool" }, { "definition", "Something that is useful in getting a job done." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // This entry is repeated word for word in DS2004, so those two methods must fill
            // separate dictionaries.
            d.Add("poisonous", new Dictionary<String, Object> { { "file", "poisonous" }, { "display", "poisonous" }, { "definition", "Describes something that contains poison, which can cause death or sickness." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("defense", new Dictionary<String, Object> { { "file", "defense" }, { "display", "defense" }, { "definition", "Something used to protect yourself or someone else." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // This "attack" entry carries an antonym extra, while DS2004's "attack" has extra
            // null. The copies are independent, and which one a reader sees depends on which
            // method filled the dictionary.
            d.Add("attack", new Dictionary<String, Object> { { "file", "attack" }, { "display", "attack" }, { "definition", "To start a fight so you can hurt someone." }, { "part", "verb" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "protect" } } }, { "root", false }, { "icon", false } });
            // Part "misc" is used for a single word here, not only for phrases.
            d.Add("whether", new Dictionary<String, Object> { { "file", "whether" }, { "display", "whether" }, { "definition", "A word you use when you are going to give a choice between things." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds 12 entries for DS2004 to d. It shares keys with DS2001 ("secret"), DS2003
        /// ("poisonous" and "attack") and DS2005 ("tarantula"), so it cannot fill the same
        /// dictionary as any of those three.
        /// </summary>
        static private void GetGlossaryWordsForDS2004(Dictionary<String, Object> d)
        {
            // Add glossary words here.
            d.Add("tarantula", new Dictionary<String, Object> { { "file", "tarantula" }, { "display", "tarantula" }, { "definition", "A type of spider that is large and hairy." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // The plural "tarantulas" gets its own key with the same values as "tarantula",
            // because a dictionary lookup matches the exact key only. Root stays false here,
            // unlike verb forms such as "coated" below.
            d.Add("tarantulas", new Dictionary<String, Object> { { "file", "tarantula" }, { "display", "tarantula" }, { "definition", "A type of spider that is large and hairy." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("protection", new Dictionary<String, Object> { { "file", "protection" }, { "display", "protection" }, { "definition", "Something used to keep yourself safe." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // This is identical to the DS2003 entry for the same key.
            d.Add("poisonous", new Dictionary<String, Object> { { "file", "poisonous" }, { "display", "poisonous" }, { "definition", "Describes something that contains poison, which can cause death or sickness." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("even though", new Dictionary<String, Object> { { "file", "eventhough" }, { "display", "even though" }, { "definition", "Transition words that tell you an opposite idea is coming." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("hardly", new Dictionary<String, Object> { { "file", "hardly" }, { "display", "hardly" }, { "definition", "Not very much." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The same key as in DS2001, but tagged here as an adjective rather than a noun. The
            // part a reader gets depends on which method filled the dictionary.
            d.Add("secret", new Dictionary<String, Object> { { "file", "secret" }, { "display", "secret" }, { "definition", "Describes something that only a few people know." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("weapon", new Dictionary<String, Object> { { "file", "weapon" }, { "display", "weapon" }, { "definition", "Something used to fight with." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The same definition as DS2003's "attack", but extra is null here, so no antonym is
            // attached for this book.
            d.Add("attack", new Dictionary<String, Object> { { "file", "attack" }, { "display", "attack" }, { "definition", "To start a fight so you can hurt someone." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // "coated" maps to base "coat" with root true. The definition compares the verb to the
            // noun sense of the same word.
            d.Add("coated", new Dictionary<String, Object> { { "file", "coat" }, { "display", "coat" }, { "definition", "To cover, like a coat covers your body." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("chemical", new Dictionary<String, Object> { { "file", "chemical" }, { "display", "chemical" }, { "definition", "Something used in chemistry, usually a liquid." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // Icon is true for this adjective. The icon flag is not limited to nouns; see also
            // "whispered" in DS2006.
            d.Add("bald", new Dictionary<String, Object> { { "file", "bald" }, { "display", "bald" }, { "definition", "Without hair." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", true } });
        }

        /// <summary>
        /// Adds 11 entries for DS2005 to d. Its "tarantula" key is also added by DS2004, so the two
        /// methods must use separate dictionaries. DS2005 adds only the singular key, not
        /// "tarantulas".
        /// </summary>
        static private void GetGlossaryWordsForDS2005(Dictionary<String, Object> d)
        {
            // Add glossary words here.
            d.Add("mummies", new Dictionary<String, Object> { { "file", "mummy" }, { "display", "mummy" }, { "definition", "A dead body from long ago that has been wrapped in special cloth." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("usually", new Dictionary<String, Object> { { "file", "usually" }, { "display", "usually" }, { "definition", "Most of the time; almost always." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The phrase key "check out" stores file "checkout" and carries an idiom extra whose
            // detail holds no text.
            d.Add("check out", new Dictionary<String, Object> { { "file", "checkout" }, { "display", "check out" }, { "definition", "An idiom that means to \"look at\" something." }, { "part", "misc" }, { "extra", new Dictionary<String, Object> { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
            // This has the same values as DS2004's first entry, and only the singular key is added
            // here.
            d.Add("tarantula", new Dictionary<String, Object> { { "file", "tarantula" }, { "display", "tarantula" }, { "definition", "A type of spider that is large and hairy." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // The outer key "display" is a glossary word. It has nothing to do with the inner
            // field named "display", because the two live in different dictionaries.
            d.Add("display", new Dictionary<String, Object> { { "file", "display" }, { "display", "display" }, { "definition", "To show something in front of a group of people." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("rare", new Dictionary<String, Object> { { "file", "rare" }, { "display", "rare" }, { "definition", "Not seen or found very much; unusual." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The antonym detail "usual" is the key "unusual" without its prefix, stored as text.
            d.Add("unusual", new Dictionary<String, Object> { { "file", "unusual" }, { "display", "unusual" }, { "definition", "Not normal" }, { "part", "adjective" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "usual" } } }, { "root", false }, { "icon", false } });
            // The synonym detail "enormous" is not added as an entry in any of these methods.
            d.Add("gigantic", new Dictionary<String, Object> { { "file", "gigantic" }, { "display", "gigantic" }, { "definition", "Very big." }, { "part", "adjective" }, { "extra", new Dictionary<String, Object> { { "type", "synonym" }, { "detail", "enormous" } } }, { "root", false }, { "icon", false } });
            d.Add("skeleton", new Dictionary<String, Object> { { "file", "skeleton" }, { "display", "skeleton" }, { "definition", "All the bones in the body put together." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // The plural "statues" shows as "statue" with root false, in the same pattern as
            // "mummies" to "mummy" above.
            d.Add("statues", new Dictionary<String, Object> { { "file", "statue" }, { "display", "statue" }, { "definition", "A person or animal made of stone, metal, or clay." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("amazing", new Dictionary<String, Object> { { "file", "amazing" }, { "display", "amazing" }, { "definition", "Good and surprising." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds 20 entries for DS2006 to d, the most of any method here. None of its keys appear in
        /// the other five methods, so it can share a dictionary with any one of them without a
        /// duplicate-key exception.
        /// </summary>
        static private void GetGlossaryWordsForDS2006(Dictionary<String, Object> d)
        {
            // Add glossary words here.
            d.Add("symbol", new Dictionary<String, Object> { { "file", "symbol" }, { "display", "symbol" }, { "definition", "A shape or design that represents something else." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("treasure", new Dictionary<String, Object> { { "file", "treasure" }, { "display", "treasure" }, { "definition", "Something valuable or expensive." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("guide", new Dictionary<String, Object> { { "file", "guide" }, { "display", "guide" }, { "definition", "Someone who shows the way or directs others." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // Root and icon are both true here. The antonym "holler" mirrors the DS2001 "holler"
            // entry, which names "whisper".
            d.Add("whispered", new Dictionary<String, Object> { { "file", "whisper" }, { "display", "whisper" }, { "definition", "To speak very softly." }, { "part", "verb" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "holler" } } }, { "root", true }, { "icon", true } });
            d.Add("suggested", new Dictionary<String, Object> { { "file", "suggest" }, { "display", "suggest" }, { "definition", "To give an idea for others to think about." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // "hurried" maps to "hurry", where the spelling change from y to i means display
            // cannot be recovered by stripping "ed" from the key.
            d.Add("hurried", new Dictionary<String, Object> { { "file", "hurry" }, { "display", "hurry" }, { "definition", "To do something in a short amount of time." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("attic", new Dictionary<String, Object> { { "file", "attic" }, { "display", "attic" }, { "definition", "A room just below the roof of a house; sometimes the place you put things when you don't need them at the moment." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("groaned", new Dictionary<String, Object> { { "file", "groan" }, { "display", "groan" }, { "definition", "To make a long, low sound when you are tired, bored, or mad." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // "headed" reduces to "head", and the definition covers only the verb sense of the
            // word.
            d.Add("headed", new Dictionary<String, Object> { { "file", "head" }, { "display", "head" }, { "definition", "To move toward something. To head in a direction." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("chimney", new Dictionary<String, Object> { { "file", "chimney" }, { "display", "chimney" }, { "definition", "The pipe above a fireplace where the smoke goes." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // An adverb with an antonym extra. Any part value can carry extra data.
            d.Add("suddenly", new Dictionary<String, Object> { { "file", "suddenly" }, { "display", "suddenly" }, { "definition", "Something that happens quickly or unexpectedly." }, { "part", "adverb" }, { "extra", new Dictionary<String, Object> { { "type", "antonym" }, { "detail", "gradually" } } }, { "root", false }, { "icon", false } });
            // The extra type "compound word" contains a space, and its detail holds no text. Code
            // comparing type values must match this exact string.
            d.Add("staircase", new Dictionary<String, Object> { { "file", "staircase" }, { "display", "staircase" }, { "definition", "A set of stairs all in a row." }, { "part", "noun" }, { "extra", new Dictionary<String, Object> { { "type", "compound word" }, { "detail", "" } } }, { "root", false }, { "icon", true } });
            d.Add("peered", new Dictionary<String, Object> { { "file", "peer" }, { "display", "peer" }, { "definition", "To look very carefully at something that is hard to see." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("passage", new Dictionary<String, Object> { { "file", "passage" }, { "display", "passage" }, { "definition", "A closed walkway that leads from one room to another." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // "bounded" maps to base "bound" with root true, like the other past-tense verbs in
            // this method.
            d.Add("bounded", new Dictionary<String, Object> { { "file", "bound" }, { "display", "bound" }, { "definition", "To bounce or move with excitement." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // A synonym extra on an adverb. The detail "anxiously" is plain text and is not an
            // entry key here.
            d.Add("nervously", new Dictionary<String, Object> { { "file", "nervously" }, { "display", "nervously" }, { "definition", "Acting very worried." }, { "part", "adverb" }, { "extra", new Dictionary<String, Object> { { "type", "synonym" }, { "detail", "anxiously" } } }, { "root", false }, { "icon", false } });
            d.Add("antique", new Dictionary<String, Object> { { "file", "antique" }, { "display", "antique" }, { "definition", "Describes something made a very long time ago, like furniture or jewelry." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("discovery", new Dictionary<String, Object> { { "file", "discovery" }, { "display", "discovery" }, { "definition", "Something that you found or saw for the first time." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The plural "heroes" shows as "hero" with root false, so plural nouns here keep root
            // false even when key and display differ.
            d.Add("heroes", new Dictionary<String, Object> { { "file", "hero" }, { "display", "hero" }, { "definition", "Someone who does great or brave things." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The last entry is a phrase with part "misc" and extra null. Unlike "sure enough" or
            // "check out", it is not tagged as an idiom.
            d.Add("no problem", new Dictionary<String, Object> { { "file", "noproblem" }, { "display", "no problem" }, { "definition", "A phrase said when it isn't hard to do something." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
        }
    }
}
