/*
 * Fills a caller-supplied dictionary with glossary entries, one static method per set (DS2015,
 * DS2016 and DS2017). Each key is a word or phrase as it may appear in text. Each value is a
 * nested Dictionary<string, object> with the same seven keys: "file", "display", "definition",
 * "part", "extra", "root" and "icon". Several keys can point at one headword: inflected forms
 * share the file and display of their base word, and some proper nouns are added in both
 * capitalized and lowercase form. Every entry goes in through Dictionary.Add, so calling one
 * method twice on the same dictionary, or passing a dictionary that already holds one of these
 * keys, throws ArgumentException. The keys shown here do not repeat across the three methods, so
 * all three can fill one dictionary in any order.
 */
using System.Collections.Generic;
namespace Imagine.Activities.DecodableBooks
{
    public partial class GlossaryData
    {
        /// <summary>
        /// Adds the DS2015 set of entries to d. The method returns nothing and mutates d in place,
        /// so the caller owns the dictionary and must have created it before the call. If an Add
        /// throws part way through, the entries added before it stay in d.
        /// </summary>
        private static void GetGlossaryWordsForDS2015(Dictionary<string, object> d)
        {
            // "Greece" and "greece" are separate keys with identical values, so a lookup finds the
            // entry whether or not the word is capitalized. This relies on d using the default
            // case-sensitive string comparer. If the caller built d with a case-insensitive
            // comparer, the second Add would count as a duplicate and throw.
            d.Add("Greece", new Dictionary<string, object>{{"file","greece"},{"display","Greece"},{"definition","A country in Europe. Many of the ideas from ancient Greece are still around today."},{"part","noun"},{"extra",null},{"root",false},{"icon",true}});
            d.Add("greece", new Dictionary<string, object>{{"file","greece"},{"display","Greece"},{"definition","A country in Europe. Many of the ideas from ancient Greece are still around today."},{"part","noun"},{"extra",null},{"root",false},{"icon",true}});
            // The key is the plural form found in text, while "file" and "display" hold the
            // singular "characteristic". So a caller should show and load by those fields, not by
            // the key it looked up.
            d.Add("characteristics", new Dictionary<string, object>{{"file","characteristic"},{"display","characteristic"},{"definition","Something that describes and identifies a person or thing."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("nature", new Dictionary<string, object>{{"file","nature"},{"display","nature"},{"definition","Everything in the world that is not made by humans, like animals, plants, and the weather."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("larger-than-life", new Dictionary<string, object>{{"file","largerthanlife"},{"display","larger-than-life"},{"definition","Describes people or things that are stronger, bigger, or more powerful than what is normal."},{"part","adjective"},{"extra",null},{"root",false},{"icon",false}});
            // A multi-word key is matched as one whole string, spaces included. Three keys in this
            // method ("gods and goddesses", "goddess" and "god or goddess") all map to file
            // "godandgoddess" and display "god and goddess", so they resolve to one glossary
            // entry.
            d.Add("gods and goddesses", new Dictionary<string, object>{{"file","godandgoddess"},{"display","god and goddess"},{"definition","The characters in myths who control the world or parts of it."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            // "extra" is either null or a nested dictionary with "type" and "detail" keys. Here
            // the type is "antonym" and the detail is the contrasting word. The other types in
            // this file are "synonym" and "idiom", so code that reads "extra" must check for null
            // before indexing into it.
            d.Add("extraordinary", new Dictionary<string, object>{{"file","extraordinary"},{"display","extraordinary"},{"definition","Above or beyond the ordinary."},{"part","adjective"},{"extra",new Dictionary<string, object>{{"type","antonym"},{"detail","ordinary"}}},{"root",false},{"icon",false}});
            d.Add("pride", new Dictionary<string, object>{{"file","pride"},{"display","pride"},{"definition","A feeling of importance because of something you can do."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("proud", new Dictionary<string, object>{{"file","proud"},{"display","proud"},{"definition","Describes a person who is pleased about something he or she did."},{"part","adjective"},{"extra",null},{"root",false},{"icon",false}});
            // "wove" maps to the base verb "weave" with root set to true, while the key "weave"
            // itself carries root false. Traced through the data, a lookup of "wove" returns file
            // "weave", display "weave" and root true. A lookup of "weave" returns the same file
            // and display but root false. In this data, root is true only on verb entries (plus
            // one misc phrase) whose key is an inflected form of the display word.
            d.Add("wove", new Dictionary<string, object>{{"file","weave"},{"display","weave"},{"definition","To make cloth by tightly crossing threads over and under each other."},{"part","verb"},{"extra",null},{"root",true},{"icon",true}});
            // Plural noun keys such as "tapestries" keep root false even though the key differs
            // from the display word. So root cannot be used as a general test for "key differs
            // from display".
            d.Add("tapestries", new Dictionary<string, object>{{"file","tapestry"},{"display","tapestry"},{"definition","A heavy piece of cloth with pictures and patterns made of colored thread."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("boasted", new Dictionary<string, object>{{"file","boast"},{"display","boast"},{"definition","To brag."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("goddess", new Dictionary<string, object>{{"file","godandgoddess"},{"display","god and goddess"},{"definition","The characters in myths who control the world or parts of it."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            // The uninflected "weave" entry repeats the definition and file of "wove" and
            // "weaving" rather than sharing one object. Each key therefore owns a separate nested
            // dictionary, and changing one does not change the others.
            d.Add("weave", new Dictionary<string, object>{{"file","weave"},{"display","weave"},{"definition","To make cloth by tightly crossing threads over and under each other."},{"part","verb"},{"extra",null},{"root",false},{"icon",true}});
            d.Add("talented", new Dictionary<string, object>{{"file","talented"},{"display","talented"},{"definition","Describes a person with skill and ability to do something."},{"part","adjective"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("battered", new Dictionary<string, object>{{"file","battered"},{"display","battered"},{"definition","Ripped or torn."},{"part","adjective"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("transformed", new Dictionary<string, object>{{"file","transform"},{"display","transform"},{"definition","To completely change into something else."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("wisdom", new Dictionary<string, object>{{"file","wisdom"},{"display","wisdom"},{"definition","Knowledge gained through experience and time."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("crafts", new Dictionary<string, object>{{"file","craft"},{"display","craft"},{"definition","Something you make with your hands."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("weaving", new Dictionary<string, object>{{"file","weave"},{"display","weave"},{"definition","To make cloth by tightly crossing threads over and under each other."},{"part","verb"},{"extra",null},{"root",true},{"icon",true}});
            d.Add("eternity", new Dictionary<string, object>{{"file","eternity"},{"display","eternity"},{"definition","Time that doesn't end; lasts forever."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("god or goddess", new Dictionary<string, object>{{"file","godandgoddess"},{"display","god and goddess"},{"definition","The characters in myths who control the world or parts of it."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            // The "synonym" extra gives "respect" as the related word. The key "admiring" is an
            // inflected form, so root is true and file and display point at "admire".
            d.Add("admiring", new Dictionary<string, object>{{"file","admire"},{"display","admire"},{"definition","To like someone or something because you think the person or thing is amazing."},{"part","verb"},{"extra",new Dictionary<string, object>{{"type","synonym"},{"detail","respect"}}},{"root",true},{"icon",false}});
        }
        /// <summary>
        /// Adds the DS2016 set of entries to d, with the same value layout and the same
        /// duplicate-key behavior as the DS2015 method. It adds more kinds of "part" ("misc" and
        /// "adverb") than the DS2015 set.
        /// </summary>
        private static void GetGlossaryWordsForDS2016(Dictionary<string, object> d)
        {

            // "misc" is used for phrases and words that are not tagged as noun, verb, adjective or
            // adverb. The phrase is stored as a single key, so text matching must try the full
            // phrase, not its separate words.
            d.Add("prove it", new Dictionary<string, object>{{"file","proveit"},{"display","prove it"},{"definition","A phrase used when you don't believe something, and you want to see if it's true."},{"part","misc"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("chariot", new Dictionary<string, object>{{"file","chariot"},{"display","chariot"},{"definition","A type of transportation that is pulled by horses."},{"part","noun"},{"extra",null},{"root",false},{"icon",true}});
            d.Add("radiant", new Dictionary<string, object>{{"file","radiant"},{"display","radiant"},{"definition","Bright."},{"part","adjective"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("boldly", new Dictionary<string, object>{{"file","boldly"},{"display","boldly"},{"definition","With bravery."},{"part","adverb"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("approached", new Dictionary<string, object>{{"file","approach"},{"display","approach"},{"definition","To go towards something or someone."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            // The definition contains escaped double quotes, so the stored string holds literal
            // quote characters around the quoted wish.
            d.Add("grant me a favor", new Dictionary<string, object>{{"file","grantmeafavor"},{"display","grant me a favor"},{"definition","A phrase that means \"give me my wish.\""},{"part","misc"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("indeed", new Dictionary<string, object>{{"file","indeed"},{"display","indeed"},{"definition","A word used to stress or emphasize what you're saying."},{"part","misc"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("proof", new Dictionary<string, object>{{"file","proof"},{"display","proof"},{"definition","Facts that show something is true."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("blazing", new Dictionary<string, object>{{"file","blazing"},{"display","blazing"},{"definition","Burning."},{"part","adverb"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("journey", new Dictionary<string, object>{{"file","journey"},{"display","journey"},{"definition","A long trip, or the path you take to get somewhere."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            // The idiom entry is the only one in the shown data with part "misc" and root true.
            // Its key "given his word" is an inflected form of the display phrase "give his word",
            // which is also reflected in the file value. Its "extra" dictionary has type "idiom".
            d.Add("given his word", new Dictionary<string, object>{{"file","givehisword"},{"display","give his word"},{"definition","To make a promise."},{"part","misc"},{"extra",new Dictionary<string, object>{{"type","idiom"},{"detail",""}}},{"root",true},{"icon",false}});
            d.Add("replied", new Dictionary<string, object>{{"file","reply"},{"display","reply"},{"definition","To answer."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            // "stables" is a plural noun key with icon true, so the icon flag is set independently
            // of part of speech or inflection. This method also sets icon true on the "chariot",
            // "reins" and "galloped" entries.
            d.Add("stables", new Dictionary<string, object>{{"file","stable"},{"display","stable"},{"definition","The place where horses live and are kept."},{"part","noun"},{"extra",null},{"root",false},{"icon",true}});
            d.Add("harnessed", new Dictionary<string, object>{{"file","harness"},{"display","harness"},{"definition","To prepare horses to ride by placing a harness over each horse's head."},{"part","verb"},{"extra",null},{"root",true},{"icon",true}});
            d.Add("urge", new Dictionary<string, object>{{"file","urge"},{"display","urge"},{"definition","To encourage."},{"part","verb"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("refused", new Dictionary<string, object>{{"file","refuse"},{"display","refuse"},{"definition","To say no to something."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("reins", new Dictionary<string, object>{{"file","reign"},{"display","rein"},{"definition","The rope held when riding a horse to slow the horse down or stay in control."},{"part","noun"},{"extra",null},{"root",false},{"icon",true}});
            d.Add("realized", new Dictionary<string, object>{{"file","realize"},{"display","realize"},{"definition","To suddenly understand something."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("master", new Dictionary<string, object>{{"file","master"},{"display","master"},{"definition","A person who owns or controls something is the master of that thing."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("surge", new Dictionary<string, object>{{"file","surge"},{"display","surge"},{"definition","A quick and powerful forward movement."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("galloped", new Dictionary<string, object>{{"file","gallop"},{"display","gallop"},{"definition","To run, especially if a horse."},{"part","verb"},{"extra",null},{"root",true},{"icon",true}});
            d.Add("shrank", new Dictionary<string, object>{{"file","shrink"},{"display","shrink"},{"definition","To get smaller."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("terrified", new Dictionary<string, object>{{"file","terrified"},{"display","terrified"},{"definition","Afraid."},{"part","adjective"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("unbearable", new Dictionary<string, object>{{"file","unbearable"},{"display","unbearable"},{"definition","More than you can stand or handle."},{"part","adjective"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("deafening", new Dictionary<string, object>{{"file","deafening"},{"display","deafening"},{"definition","So loud that it hurts your ears."},{"part","adjective"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("shattering", new Dictionary<string, object>{{"file","shatter"},{"display","shatter"},{"definition","To break into many small pieces."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("encircled", new Dictionary<string, object>{{"file","encircle"},{"display","encircle"},{"definition","To be surrounded on all sides."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            // "brilliant" and "radiant" share the same one-word definition text but have their own
            // file values, so they stay separate entries.
            d.Add("brilliant", new Dictionary<string, object>{{"file","brilliant"},{"display","brilliant"},{"definition","Bright."},{"part","adjective"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("plunged", new Dictionary<string, object>{{"file","plunge"},{"display","plunge"},{"definition","To fall quickly."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("instantly", new Dictionary<string, object>{{"file","instantly"},{"display","instantly"},{"definition","Immediately; in a moment."},{"part","adverb"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("honor", new Dictionary<string, object>{{"file","honor"},{"display","honor"},{"definition","To do what you promised."},{"part","verb"},{"extra",null},{"root",false},{"icon",false}});
            // The same case-variant pairing as the DS2015 "Greece" pair is used for "Milky Way"
            // and "Zeus". The lowercase keys depend on the same case-sensitive comparer, or the
            // second Add of each pair throws.
            d.Add("Milky Way", new Dictionary<string, object>{{"file","milkyway"},{"display","Milky Way"},{"definition","The white band of stars that stretch across the sky at night."},{"part","noun"},{"extra",null},{"root",false},{"icon",true}});
            d.Add("milky way", new Dictionary<string, object>{{"file","milkyway"},{"display","Milky Way"},{"definition","The white band of stars that stretch across the sky at night."},{"part","noun"},{"extra",null},{"root",false},{"icon",true}});
            d.Add("Zeus", new Dictionary<string, object>{{"file","zeus"},{"display","Zeus"},{"definition","The king of the gods in Greek mythology. He also controlled the sky and thunder."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("zeus", new Dictionary<string, object>{{"file","zeus"},{"display","Zeus"},{"definition","The king of the gods in Greek mythology. He also controlled the sky and thunder."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("scorched", new Dictionary<string, object>{{"file","scorch"},{"display","scorch"},{"definition","To burn."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
        }
        /// <summary>
        /// Adds the DS2017 set of entries to d, using the same layout and Add-based insertion as
        /// the other two methods.
        /// </summary>
        private static void GetGlossaryWordsForDS2017(Dictionary<string, object> d)
        {
            // This is another capitalized and lowercase pair pointing at one file, "hawaii", with
            // icon set.
            d.Add("Hawaii", new Dictionary<string, object>{{"file","hawaii"},{"display","Hawaii"},{"definition","A group of islands in the Pacific Ocean; part of the United States."},{"part","noun"},{"extra",null},{"root",false},{"icon",true}});
            d.Add("hawaii", new Dictionary<string, object>{{"file","hawaii"},{"display","Hawaii"},{"definition","A group of islands in the Pacific Ocean; part of the United States."},{"part","noun"},{"extra",null},{"root",false},{"icon",true}});
            d.Add("board", new Dictionary<string, object>{{"file","board"},{"display","board"},{"definition","A straight, hard, flat piece of wood."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            // "board" and "boards" are both keys with identical values and root false. This shows
            // that plural noun keys do not get root set, while verb keys like "invented" just
            // below do.
            d.Add("boards", new Dictionary<string, object>{{"file","board"},{"display","board"},{"definition","A straight, hard, flat piece of wood."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("invented", new Dictionary<string, object>{{"file","invent"},{"display","invent"},{"definition","To make a new thing that is useful (an invention)."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("slice", new Dictionary<string, object>{{"file","slice"},{"display","slice"},{"definition","To cut."},{"part","verb"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("hang ten", new Dictionary<string, object>{{"file","hangten"},{"display","hang ten"},{"definition","To stand on the front of a board while surfing."},{"part","verb"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("tubed", new Dictionary<string, object>{{"file","tube"},{"display","tube"},{"definition","To ride on a board while a wave circles around you, like a tube."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("style", new Dictionary<string, object>{{"file","style"},{"display","style"},{"definition","A certain way of doing something."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("attached", new Dictionary<string, object>{{"file","attach"},{"display","attach"},{"definition","To make two things stick together."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("rails", new Dictionary<string, object>{{"file","rail"},{"display","rail"},{"definition","A long, narrow bar of wood or metal."},{"part","noun"},{"extra",null},{"root",false},{"icon",true}});
            d.Add("sledding", new Dictionary<string, object>{{"file","sled"},{"display","sled"},{"definition","To ride down a snowy hill while sitting on a board."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("bolted", new Dictionary<string, object>{{"file","bolt"},{"display","bolt"},{"definition","To make something stay by putting nails or screws in it."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            d.Add("improved", new Dictionary<string, object>{{"file","improve"},{"display","improve"},{"definition","To make something better."},{"part","verb"},{"extra",null},{"root",true},{"icon",false}});
            // "file" does not always equal "display": here the display is "design" but the file is
            // "designnoun". Any code that finds assets must read "file" rather than build a name
            // from the display text or the key.
            d.Add("design", new Dictionary<string, object>{{"file","designnoun"},{"display","design"},{"definition","The way something has been made and the way it looks."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("bindings", new Dictionary<string, object>{{"file","binding"},{"display","binding"},{"definition","Something that keeps your feet stuck to a snowboard."},{"part","noun"},{"extra",null},{"root",false},{"icon",false}});
            // "attach" and "attached" are separate keys: the base form has root false and the past
            // form has root true. Both share file "attach", so they resolve to the same glossary
            // asset.
            d.Add("attach", new Dictionary<string, object>{{"file","attach"},{"display","attach"},{"definition","To make two things stick together."},{"part","verb"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("perform", new Dictionary<string, object>{{"file","perform"},{"display","perform"},{"definition","To do something in front of others."},{"part","verb"},{"extra",null},{"root",false},{"icon",false}});
            // The definition text speaks of "this article", so it is written for the reading this
            // set belongs to and is not a general dictionary definition.
            d.Add("carve", new Dictionary<string, object>{{"file","carve"},{"display","carve"},{"definition","In this article, carve means to cut into the surface of snow, using the edge of the snowboard."},{"part","verb"},{"extra",null},{"root",false},{"icon",false}});
            d.Add("extreme", new Dictionary<string, object>{{"file","extreme"},{"display","extreme"},{"definition","Describes something that doesn't happen every day and could be dangerous."},{"part","adjective"},{"extra",null},{"root",false},{"icon",false}});
        }
    }
}
