/*
 * Fills glossary lookup tables for four word sets, one private static method per set, each adding
 * entries to a caller-supplied dictionary d. Every d.Add maps a lowercase word or phrase, as it
 * appears in text, to a new Dictionary<string, object> with the same seven keys: file, display,
 * definition, part, extra, root and icon. Plural and inflected keys point at a base form through
 * file and display, so several keys share one file value while each keeps its own value
 * dictionary. The methods share no state other than d. Because Dictionary.Add throws
 * ArgumentException on a key already present, d must not already hold any key that the method
 * adds.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks
{
    public partial class GlossaryData
    {
        /// <summary>
        /// Getting us through DS2018
        /// </summary>
        private static void GetGlossaryWordsForDS2018(Dictionary<string, object> d)
        {
            // Values are typed object, so code that reads d must cast them. extra is either null
            // or a nested Dictionary<string, object> with type and detail keys, and root and icon
            // are boxed bools. In this first entry the key, file and display are the same string,
            // which is the usual shape for a base-form word.
            d.Add("serendipity", new Dictionary<string, object> { { "file", "serendipity" }, { "display", "serendipity" }, { "definition", "When important things are found by accident. Explorers who went looking for India found a new land instead—America." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("accidentally", new Dictionary<string, object> { { "file", "accidentally" }, { "display", "accidentally" }, { "definition", "Describes something that happens by chance; by accident or not planned." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("inventor", new Dictionary<string, object> { { "file", "inventor" }, { "display", "inventor" }, { "definition", "Someone who makes a new thing that is useful (an invention). " }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The key is the form found in text, while file and display name the base form:
            // "noticed" gives file "notice" and display "notice". root is true on this entry and
            // on the other keys in this file that are -ed, -s or -ing forms of a verb display
            // word.
            d.Add("noticed", new Dictionary<string, object> { { "file", "notice" }, { "display", "notice" }, { "definition", "To see, hear, or touch something." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // extra holds one related word. type names the relation, here synonym, and detail
            // holds the word itself, so this entry carries "create" as its synonym.
            d.Add("invent", new Dictionary<string, object> { { "file", "invent" }, { "display", "invent" }, { "definition", "To make a new thing that is useful (an invention)." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "create" } } }, { "root", false }, { "icon", false } });
            // This entry has the same file, display and extra as "invent", but it builds separate
            // dictionary objects. Changing one entry's values in d leaves the other unchanged, so
            // any change to the shared wording has to be made on both lines.
            d.Add("invented", new Dictionary<string, object> { { "file", "invent" }, { "display", "invent" }, { "definition", "To make a new thing that is useful (an invention). " }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "create" } } }, { "root", true }, { "icon", false } });
            // icon is a separate flag from root and extra. fastener is the first entry in this set
            // to set it true.
            d.Add("fastener", new Dictionary<string, object> { { "file", "fastener" }, { "display", "fastener" }, { "definition", "Something used to join things together." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // Every key in this file is lowercase, while display keeps capitals, so "velcro" is
            // shown as "Velcro". If d uses the default ordinal comparer, a lookup must use the
            // lowercase form to find this entry.
            d.Add("velcro", new Dictionary<string, object> { { "file", "velcro" }, { "display", "Velcro" }, { "definition", "A material made of two pieces that stick to each other when pressed together." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("experiment", new Dictionary<string, object> { { "file", "experiment" }, { "display", "experiment" }, { "definition", "A test done to find out if something is true." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // success and failure name each other as antonyms in extra. The link is only the word
            // text in detail, so renaming one key leaves the other entry's detail holding the old
            // word.
            d.Add("success", new Dictionary<string, object> { { "file", "success" }, { "display", "success" }, { "definition", "When things turn out the way you planned or wanted." }, { "part", "noun" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "failure" } } }, { "root", false }, { "icon", false } });
            d.Add("failure", new Dictionary<string, object> { { "file", "failure" }, { "display", "failure" }, { "definition", "Something that was not able to succeed." }, { "part", "noun" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "success" } } }, { "root", false }, { "icon", false } });
            d.Add("weak", new Dictionary<string, object> { {"file", "weak" }, { "display", "weak" }, { "definition", "Not strong." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("reusable", new Dictionary<string, object> { { "file", "reusable" }, { "display", "reusable" }, { "definition", "Describes something that can be used again." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("bacteria", new Dictionary<string, object> { {"file", "bacteria" }, { "display", "bacteria" }, { "definition", "Tiny cells that sometimes cause you to get sick." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("microscope", new Dictionary<string, object> { { "file", "microscope" }, { "display", "microscope" }, { "definition", "A tool scientists use to make very small things look larger." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("treated", new Dictionary<string, object> { { "file", "treat" }, { "display", "treat" }, { "definition", "To behave in a special way towards someone or something." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // A key can hold spaces. This plural phrase maps to file "petridish" and display
            // "Petri dish". root stays false because the plural noun keys in this file never set
            // it; only verb forms do.
            d.Add("petri dishes", new Dictionary<string, object> { { "file", "petridish" }, { "display", "Petri dish" }, { "definition", "A small clear dish with a lid, used by scientists to grow things." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("mold", new Dictionary<string, object> { { "file", "mold" }, { "display", "mold" }, { "definition", "A fuzzy fungus that grows on things that are wet, warm, or decaying." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // The definition is stored exactly as written, including its lowercase first letter,
            // so anything that displays it gets this casing unchanged.
            d.Add("medicine", new Dictionary<string, object> { { "file", "medicine" }, { "display", "medicine" }, { "definition", "something used to make sick people better. There are many different kinds of medicine, like medicines for headaches, colds, and cuts." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("penicillin", new Dictionary<string, object> { { "file", "penicillin" }, { "display", "penicillin" }, { "definition", "A type of medicine used to treat infections. Doctors give you penicillin to cure infections like a sore throat." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("deadly", new Dictionary<string, object> { { "file", "deadly" }, { "display", "deadly" }, { "definition", "Likely to cause death." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Punctuation stays in the key, but file drops the hyphen and the plural: "x-rays"
            // gives "xray". A key therefore can't be rebuilt from file alone.
            d.Add("x-rays", new Dictionary<string, object> { { "file", "xray" }, { "display", "x-ray" }, { "definition", "A photograph of the inside of your body." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // file joins the words of the display text with no space: "microwave oven" gives
            // "microwaveoven". The same pattern gives "petridish" and "maincharacter".
            d.Add("microwave ovens", new Dictionary<string, object> { { "file", "microwaveoven" }, { "display", "microwave oven" }, { "definition", "Something that cooks food quickly using tiny waves." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("benefit", new Dictionary<string, object> { { "file", "benefit" }, { "display", "benefit" }, { "definition", "To help you in some way." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // This is the last of the 25 entries in the first set. None of its keys repeat each
            // other, so a single call never throws on its own entries.
            d.Add("invention", new Dictionary<string, object> { { "file", "invention" }, { "display", "invention" }, { "definition", "A useful item that has been made. Could be a good tool or machine." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });

        }

        /// <summary>
        /// Getting us through DS2019
        /// </summary>
        private static void GetGlossaryWordsForDS2019(Dictionary<string, object> d)
        {
            // The plural and singular keys are both added with identical values, so either form
            // found in text leads to the same file, "maincharacter". Neither entry sets root.
            d.Add("main characters", new Dictionary<string, object> { { "file", "maincharacter" }, { "display", "main character" }, { "definition", "The person who is most important in a play or story." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Add throws ArgumentException if d already holds the key. GetGlossaryWordsForDS2020
            // adds this same key, so these two methods can both succeed only when each receives a
            // dictionary that doesn't already contain it.
            d.Add("main character", new Dictionary<string, object> { { "file", "maincharacter" }, { "display", "main character" }, { "definition", "The person who is most important in a play or story." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("script", new Dictionary<string, object> { { "file", "script" }, { "display", "script" }, { "definition", "How a play is written on paper. It includes the words the characters should say and how they should act" }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // root is true for this -s verb form: "affects" gives display "affect", the same
            // pattern as "noticed" and "treated".
            d.Add("affects", new Dictionary<string, object> { { "file", "affect" }, { "display", "affect" }, { "definition", "To change the way something behaves." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("interact", new Dictionary<string, object> { { "file", "interact" }, { "display", "interact" }, { "definition", "When people interact with each other, they talk to each other or work together." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("time period", new Dictionary<string, object> { { "file", "timeperiod" }, { "display", "time period" }, { "definition", "A length of time in history." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // An -ed key pointing at its base verb: "solved" gives "solve", with root set to true.
            d.Add("solved", new Dictionary<string, object> { { "file", "solve" }, { "display", "solve" }, { "definition", "To find the answer to a problem." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("confused", new Dictionary<string, object> { { "file", "confused" }, { "display", "confused" }, { "definition", "Mixed up. Describes how you feel when you don't understand." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("dialogue", new Dictionary<string, object> { { "file", "dialogue" }, { "display", "dialogue" }, { "definition", "When two or more people are talking to each other in a play or story." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The plural "lines" points at file "line" with root false, like the other plural
            // nouns, and sets icon true. root and icon vary independently.
            d.Add("lines", new Dictionary<string, object> { { "file", "line" }, { "display", "line" }, { "definition", "The words that an actor or actress says in a play." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("memorize", new Dictionary<string, object> { { "file", "memorize" }, { "display", "memorize" }, { "definition", "To remember what you read so that you can repeat it to someone else." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // part is not limited to the usual parts of speech: this phrase uses "misc", as does
            // the idiom in the next set. The key also contains commas and spaces, so matching is
            // on the whole phrase, not on single words.
            d.Add("lights, camera, and action", new Dictionary<string, object> { { "file", "lightscamaction" }, { "display", "lights, camera, and action" }, { "definition", "A phrase used when making movies that tells the lights and camera to turn on and the actors and actresses to start acting." }, { "part", "misc" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Getting us through DS2020
        /// </summary>
        private static void GetGlossaryWordsForDS2020(Dictionary<string, object> d)
        {
            // perfume and its plural carry identical values, so either key gives file "perfume"
            // with icon true.
            d.Add("perfume", new Dictionary<string, object> { { "file", "perfume" }, { "display", "perfume" }, { "definition", "A liquid used to give people or things a good scent." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("perfumes", new Dictionary<string, object> { { "file", "perfume" }, { "display", "perfume" }, { "definition", "A liquid used to give people or things a good scent." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("scene", new Dictionary<string, object> { { "file", "scene" }, { "display", "scene" }, { "definition", "A play is divided into scenes. During a scene, there is no change in time or location." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // An entry can set extra and icon together: bandit carries the synonym "crook" and
            // also sets icon true.
            d.Add("bandit", new Dictionary<string, object> { { "file", "bandit" }, { "display", "bandit" }, { "definition", "Someone who steals things." }, { "part", "noun" }, { "extra", new Dictionary<string, object> { { "type", "synonym" }, { "detail", "crook" } } }, { "root", false }, { "icon", true } });
            d.Add("movie set", new Dictionary<string, object> { { "file", "movieset" }, { "display", "movie set" }, { "definition", "Where movies are made." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("costar", new Dictionary<string, object> { { "file", "costar" }, { "display", "costar" }, { "definition", "Actors or actresses who share the two main roles. If there are two main characters in a movie, they are costars." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("kidnapper", new Dictionary<string, object> { { "file", "kidnapper" }, { "display", "kidnapper" }, { "definition", "Someone who takes a child or other person away without permission." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // A two-word key with icon true gives file "shadowyfigure", following the pattern of
            // joining words with no space.
            d.Add("shadowy figure", new Dictionary<string, object> { { "file", "shadowyfigure" }, { "display", "shadowy figure" }, { "definition", "A dark shadow of someone you don't recognize." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("startled", new Dictionary<string, object> { { "file", "startled" }, { "display", "startled" }, { "definition", "Surprised." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("pathetic", new Dictionary<string, object> { { "file", "pathetic" }, { "display", "pathetic" }, { "definition", "Boring or not very good." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Only the plural "mannequins" is added here. The singular "mannequin" is not a key in
            // this set, so a lookup by the singular form finds nothing from this method.
            d.Add("mannequins", new Dictionary<string, object> { { "file", "mannequin" }, { "display", "mannequin" }, { "definition", "A fake human figure used to fit clothing." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("allergic", new Dictionary<string, object> { { "file", "allergic" }, { "display", "allergic" }, { "definition", "Describes a person who has a bad reaction to something. If people are allergic to flowers, they might sneeze a lot." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The values match the DS2019 "main character" entry exactly, but this is a separate
            // Add of the same key. Filling one d from both methods would throw on this line.
            d.Add("main character", new Dictionary<string, object> { { "file", "maincharacter" }, { "display", "main character" }, { "definition", "The person who is most important in a play or story." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // For type "idiom", and for "compound word" in the next set, detail holds an empty
            // string rather than a related word. Code that shows detail has to handle a blank
            // value, unlike the synonym and antonym entries.
            d.Add("headed for trouble", new Dictionary<string, object> { { "file", "headedtrouble" }, { "display", "headed for trouble" }, { "definition", "An idiom that means something bad is going to happen because of your decisions." }, { "part", "misc" }, { "extra", new Dictionary<string, object> { { "type", "idiom" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
            d.Add("precious", new Dictionary<string, object> { { "file", "precious" }, { "display", "precious" }, { "definition", "Very valuable, worth a lot." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // file separates two senses that share one display word: this key uses "suspectnoun",
            // while the DS2021 key "suspect" uses "suspectverb". So file is not always the display
            // text with spaces removed.
            d.Add("suspects", new Dictionary<string, object> { { "file", "suspectnoun" }, { "display", "suspect" }, { "definition", "A person that others think did something bad, like break the law." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("expensive", new Dictionary<string, object> { { "file", "expensive" }, { "display", "expensive" }, { "definition", "Describes something that costs a lot of money, like perfume." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Like "suspectnoun", the file value "escapeMM" does not follow display. Read file
            // from the entry rather than building it from display.
            d.Add("escape", new Dictionary<string, object> { { "file", "escapeMM" }, { "display", "escape" }, { "definition", "To get away before someone catches you." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("gasp", new Dictionary<string, object> { { "file", "gasp" }, { "display", "gasp" }, { "definition", "To take a quick, short breath in when you are surprised." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("identity", new Dictionary<string, object> { { "file", "identity" }, { "display", "identity" }, { "definition", "Your name or other title that describes who you are." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("proof", new Dictionary<string, object> { { "file", "proof" }, { "display", "proof" }, { "definition", "Facts that show something is true." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("defeated", new Dictionary<string, object> { { "file", "defeated" }, { "display", "defeated" }, { "definition", "Describes someone who has given up." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // detail can be a phrase as well as a single word: the antonym here is "pay
            // attention".
            d.Add("ignore", new Dictionary<string, object> { { "file", "ignore" }, { "display", "ignore" }, { "definition", "To act like you can't see or hear someone." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "pay attention" } } }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Getting us through DS2021
        /// </summary>
        private static void GetGlossaryWordsForDS2021(Dictionary<string, object> d)
        {
            // A definition may contain quotation marks, which are escaped as \" inside the C#
            // string literal. The stored text holds plain quote characters.
            d.Add("volcanic", new Dictionary<string, object> { { "file", "volcanic" }, { "display", "volcanic" }, { "definition", "Describes something caused by a volcano, as in \"volcanic eruption\" or \"volcanic ash.\"" }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("eruption", new Dictionary<string, object> { { "file", "eruption" }, { "display", "eruption" }, { "definition", "When something explodes, usually a volcano." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // A compound word is marked by an extra of type "compound word" with an empty detail,
            // rather than by a flag of its own.
            d.Add("landslide", new Dictionary<string, object> { { "file", "landslide" }, { "display", "landslide" }, { "definition", "A large amount of rocks and earth that falls down the side of a mountain." }, { "part", "noun" }, { "extra", new Dictionary<string, object> { { "type", "compound word" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
            d.Add("recorded", new Dictionary<string, object> { { "file", "record" }, { "display", "record" }, { "definition", "To write down information about something." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("powerful", new Dictionary<string, object> { { "file", "powerful" }, { "display", "powerful" }, { "definition", "Strong; can do a lot." }, { "part", "adjective" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "powerless" } } }, { "root", false }, { "icon", false } });
            d.Add("erupt", new Dictionary<string, object> { { "file", "erupt" }, { "display", "erupt" }, { "definition", "To suddenly explode." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("timeline", new Dictionary<string, object> { { "file", "timeline" }, { "display", "timeline" }, { "definition", "A line that shows when things happened." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("afterwards", new Dictionary<string, object> { { "file", "afterwards" }, { "display", "afterwards" }, { "definition", "At a later time." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // earthquake and earthquakes each build their own extra dictionary with the same
            // contents. Editing the nested dictionary of one key does not affect the other.
            d.Add("earthquake", new Dictionary<string, object> { { "file", "earthquake" }, { "display", "earthquake" }, { "definition", "When the ground shakes, caused by hot gases or rock moving deep inside the Earth." }, { "part", "noun" }, { "extra", new Dictionary<string, object> { { "type", "compound word" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
            d.Add("earthquakes", new Dictionary<string, object> { { "file", "earthquake" }, { "display", "earthquake" }, { "definition", "When the ground shakes, caused by hot gases or rock moving deep inside the Earth." }, { "part", "noun" }, { "extra", new Dictionary<string, object> { { "type", "compound word" }, { "detail", "" } } }, { "root", false }, { "icon", false } });
            d.Add("avalanches", new Dictionary<string, object> { { "file", "avalanche" }, { "display", "avalanche" }, { "definition", "A large amount of snow, ice, and rock that falls down the side of a mountain." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // root and extra can be combined: "allowed" points at the base verb "allow" and also
            // carries the antonym "disallowed".
            d.Add("allowed", new Dictionary<string, object> { { "file", "allow" }, { "display", "allow" }, { "definition", "To let someone do something." }, { "part", "verb" }, { "extra", new Dictionary<string, object> { { "type", "antonym" }, { "detail", "disallowed" } } }, { "root", true }, { "icon", false } });
            // This key differs from "suspects" in the DS2020 set, so both can sit in one d without
            // Add throwing. They lead to different file values and definitions.
            d.Add("suspect", new Dictionary<string, object> { { "file", "suspectverb" }, { "display", "suspect" }, { "definition", "To think that something is probably true." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // root is true here while part is "noun", so root is not tied to the part value. It is
            // set on this -ing key like the other inflected forms.
            d.Add("preparing", new Dictionary<string, object> { { "file", "prepare" }, { "display", "prepare" }, { "definition", "To get ready for something." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            // An -ing key pointing at its base form: "shooting" gives "shoot". The definition
            // describes only the sense used in this set.
            d.Add("shooting", new Dictionary<string, object> { { "file", "shoot" }, { "display", "shoot" }, { "definition", "To move quickly." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("craters", new Dictionary<string, object> { { "file", "crater" }, { "display", "crater" }, { "definition", "A round hole in the ground made by an explosion or something falling on it." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // The singular and plural both map to file "bulgenoun", keeping the noun sense
            // separate by name even though no verb entry appears in these sets.
            d.Add("bulge", new Dictionary<string, object> { { "file", "bulgenoun" }, { "display", "bulge" }, { "definition", "Part of something that curves or sticks out." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("bulges", new Dictionary<string, object> { { "file", "bulgenoun" }, { "display", "bulge" }, { "definition", "Part of something that curves or sticks out." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("magma", new Dictionary<string, object> { { "file", "magma" }, { "display", "magma" }, { "definition", "Hot melted rock in the earth." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // "exploded" and "exploding" both map to display "explode" with root true. Each needs
            // its own Add because lookup is by exact key.
            d.Add("exploded", new Dictionary<string, object> { { "file", "explode" }, { "display", "explode" }, { "definition", "To burst into small pieces, usually with a loud noise." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("exploding", new Dictionary<string, object> { { "file", "explode" }, { "display", "explode" }, { "definition", "To burst into small pieces, usually with a loud noise." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // "explosion" is a separate noun with its own file, not a root form of "explode", so
            // root stays false.
            d.Add("explosion", new Dictionary<string, object> { { "file", "explosion" }, { "display", "explosion" }, { "definition", "The act of bursting into small pieces, usually with a loud noise. When something explodes, it makes an explosion." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("coated", new Dictionary<string, object> { { "file", "coat" }, { "display", "coat" }, { "definition", "To cover, like a coat covers your body." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // This is the last of the 24 entries in this set. As in the other methods, every entry
            // is written out in full, so adding a word form means adding a whole new line rather
            // than referring to an existing entry.
            d.Add("ash", new Dictionary<string, object> { { "file", "ash" }, { "display", "ash" }, { "definition", "Soft gray powder that is there after something burns." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
        }
    }
}
