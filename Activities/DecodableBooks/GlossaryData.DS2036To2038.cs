/*
 * Fills caller-supplied dictionaries with glossary entries for three groups of text, with one
 * private static method per group. Each method takes the dictionary it should fill and adds one
 * key per word or phrase form. Each key maps to a new inner Dictionary<string, object> that
 * carries the same seven keys every time: file, display, definition, part, extra, root and icon.
 * Nothing is returned and the class keeps no state, so all results live in the dictionary passed
 * in. Every insert uses Add, so a key already in that dictionary makes the call throw partway
 * through, and the entries added before it stay in place.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks
{
    public partial class GlossaryData
    {
        /// <summary>
        /// Adds the 32 DS2036 entries to d. d must be non-null, because the first Add dereferences
        /// it, and must not already hold any of these keys. For example, if this method is called
        /// twice with the same dictionary, the second call throws ArgumentException on its first
        /// key, sources, and adds nothing more.
        /// </summary>
        private static void GetGlossaryWordsForDS2036(Dictionary<string, object> d)
        {
             // The key is the word as it appears in the text (sources), while file and display
             // hold the base form (source). Values are stored as object, so a reader has to cast
             // them, for example (bool)entry["root"]. A reader also has to check extra for null
             // before looking inside it.
             d.Add("sources", new Dictionary<string, object>{{"file", "source"}, {"display", "source"}, {"definition", "Where something comes from."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("biography", new Dictionary<string, object>{{"file", "biography"}, {"display", "biography"}, {"definition", "A true story about a person's life, written by someone else."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             // Multi-word phrases are keys with their spaces kept. The file value drops the space
             // (chancesare) while display keeps it. Here extra is a nested dictionary with type
             // idiom and an empty detail string.
             d.Add("chances are", new Dictionary<string, object>{{"file", "chancesare"}, {"display", "chances are"}, {"definition", "Most likely; a phrase that means you are mostly sure something is true."}, {"part", "misc"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
             // Internet and internet are separate keys with identical content, so a lookup of
             // either spelling succeeds. Both Adds succeed only if d's comparer treats case as
             // significant, as the default Dictionary comparer does; with a case-insensitive
             // comparer the second Add throws. Each entry gets its own new inner dictionary, so
             // changing one entry's values at runtime leaves the other unchanged.
             d.Add("Internet", new Dictionary<string, object>{{"file", "Internet"}, {"display", "Internet"}, {"definition", "A computer system that people all over the world can use to share information."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("internet", new Dictionary<string, object>{{"file", "Internet"}, {"display", "Internet"}, {"definition", "A computer system that people all over the world can use to share information."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("certain", new Dictionary<string, object>{{"file", "certain"}, {"display", "certain"}, {"definition", "In this story, certain describes someone who is very sure that something is true."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
             // Four keys, websites, website, site and sites, all map to the same file, display and
             // definition. Any change to that text has to be repeated in all four entries. Each of
             // them also carries type compound word in extra.
             d.Add("websites", new Dictionary<string, object>{{"file", "website"}, {"display", "website"}, {"definition", "A place on the Internet where you can find information."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "compound word"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
             d.Add("website", new Dictionary<string, object>{{"file", "website"}, {"display", "website"}, {"definition", "A place on the Internet where you can find information."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "compound word"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
             // site and sites set root to true, while websites and website set it to false,
             // although all four display website. The sources entry above also has root false even
             // though its key differs from its display. So root cannot be worked out by comparing
             // the key with display.
             d.Add("site", new Dictionary<string, object>{{"file", "website"}, {"display", "website"}, {"definition", "A place on the Internet where you can find information."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "compound word"}, {"detail", ""}}}, {"root", true}, {"icon", false}});
             d.Add("sites", new Dictionary<string, object>{{"file", "website"}, {"display", "website"}, {"definition", "A place on the Internet where you can find information."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "compound word"}, {"detail", ""}}}, {"root", true}, {"icon", false}});
             d.Add("links", new Dictionary<string, object>{{"file", "link"}, {"display", "link"}, {"definition", "A place on a website that you can click to go to other websites with similar information."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             // For synonym and antonym entries, detail holds the related words as one
             // comma-separated string, here exclude, leave out. A consumer that wants single words
             // has to split that string itself.
             d.Add("include", new Dictionary<string, object>{{"file", "include"}, {"display", "include"}, {"definition", "To make something part of something else."}, {"part", "verb"}, {"extra", new Dictionary<string, object>{{"type", "antonym"}, {"detail", "exclude, leave out"}}}, {"root", false}, {"icon", false}});
             // Some file values carry a suffix, such as data_2 here and, later, study_2, support_2
             // and responsibility_2, while display stays plain. Code that uses file has to take
             // the value as written rather than build it from the key or display.
             d.Add("data", new Dictionary<string, object>{{"file", "data_2"}, {"display", "data"}, {"definition", "Information such as facts and numbers."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("display", new Dictionary<string, object>{{"file", "display"}, {"display", "display"}, {"definition", "To show something in front of a group of people."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("accurate", new Dictionary<string, object>{{"file", "accurate"}, {"display", "accurate"}, {"definition", "Describes something that is correct or true."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("harm", new Dictionary<string, object>{{"file", "harm"}, {"display", "harm"}, {"definition", "Something bad caused by an event or someone's actions."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("locate", new Dictionary<string, object>{{"file", "locate"}, {"display", "locate"}, {"definition", "To find where a place or object is."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("expert", new Dictionary<string, object>{{"file", "expert"}, {"display", "expert"}, {"definition", "Someone who knows more about a topic than most people do."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("experiences", new Dictionary<string, object>{{"file", "experience"}, {"display", "experience"}, {"definition", "An event in your life where you learned something."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("topic", new Dictionary<string, object>{{"file", "topic"}, {"display", "topic"}, {"definition", "The subject you are writing about or giving a speech about."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("identify", new Dictionary<string, object>{{"file", "identify"}, {"display", "identify"}, {"definition", "To tell what something is or who someone is."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("study", new Dictionary<string, object>{{"file", "study_2"}, {"display", "study"}, {"definition", "A research project that helps you understand more about a subject or a problem."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             // supported maps to file support_2, the same file and definition used by the support
             // entry in DS2038. The two keys differ, so both can go into one dictionary, but a
             // change to the definition has to be made in both methods.
             d.Add("supported", new Dictionary<string, object>{{"file", "support_2"}, {"display", "support"}, {"definition", "To help a person or an idea be successful."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
             d.Add("evidence", new Dictionary<string, object>{{"file", "evidence"}, {"display", "evidence"}, {"definition", "Facts that prove something is true or real."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("reliable", new Dictionary<string, object>{{"file", "reliable"}, {"display", "reliable"}, {"definition", "Describes someone or something that can be trusted."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
             // opinion and opinions form a singular and plural pair with identical values, both
             // with root false and the same synonym extra, belief.
             d.Add("opinion", new Dictionary<string, object>{{"file", "opinion"}, {"display", "opinion"}, {"definition", "A belief or idea about something. Not a fact."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "belief"}}}, {"root", false}, {"icon", false}});
             d.Add("opinions", new Dictionary<string, object>{{"file", "opinion"}, {"display", "opinion"}, {"definition", "A belief or idea about something. Not a fact."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "belief"}}}, {"root", false}, {"icon", false}});
             // The definition uses escaped double quotes, so the stored text contains the quote
             // characters around look at.
             d.Add("check out", new Dictionary<string, object>{{"file", "checkout"}, {"display", "check out"}, {"definition", "An idiom that means to \"look at\" something."}, {"part", "misc"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
             // according to has part misc but a null extra, while the other misc phrases in this
             // method carry an idiom extra. So part misc does not guarantee a non-null extra.
             d.Add("according to", new Dictionary<string, object>{{"file", "accordingto"}, {"display", "according to"}, {"definition", "You use this phrase to tell where you got information."}, {"part", "misc"}, {"extra", null}, {"root", false}, {"icon", false}});
             // waste of time is tagged part noun rather than misc, even though it is a multi-word
             // phrase. Its file, wastetime, is not simply display with the spaces removed (that
             // would be wasteoftime), so file cannot be rebuilt from display.
             d.Add("waste of time", new Dictionary<string, object>{{"file", "wastetime"}, {"display", "waste of time"}, {"definition", "Something that takes time to do but isn't useful. When you have homework to do, watching TV might be a waste of time."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("mislead", new Dictionary<string, object>{{"file", "mislead"}, {"display", "mislead"}, {"definition", "To make someone believe something that is not completely true."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("responsibility", new Dictionary<string, object>{{"file", "responsibility_2"}, {"display", "responsibility"}, {"definition", "The job of taking care of something or somebody."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
        }

        /// <summary>
        /// Adds the 19 DS2037 entries to d under the same preconditions as DS2036. No key in any of
        /// the three methods appears in another method. As a result, the methods can fill one
        /// shared dictionary in any order without a duplicate-key throw, as long as the comparer is
        /// case-sensitive.
        /// </summary>
        private static void GetGlossaryWordsForDS2037(Dictionary<string, object> d)
        {
             d.Add("narrator", new Dictionary<string, object>{{"file", "narratorDSV"}, {"display", "narrator"}, {"definition", "The person who is telling a story. When I tell my own story, I am a first-person narrator. When I tell someone else's story, I'm a third-person narrator."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("the following", new Dictionary<string, object>{{"file", "thefollowing"}, {"display", "the following"}, {"definition", "A phrase that shows something is coming next."}, {"part", "misc"}, {"extra", null}, {"root", false}, {"icon", false}});
             // stranded is an adjective whose synonym detail is a single word, stuck, with no
             // comma.
             d.Add("stranded", new Dictionary<string, object>{{"file", "stranded"}, {"display", "stranded"}, {"definition", "Describes someone who can't leave or get out."}, {"part", "adjective"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "stuck"}}}, {"root", false}, {"icon", false}});
             d.Add("situation", new Dictionary<string, object>{{"file", "situation"}, {"display", "situation"}, {"definition", "All the things that are happening to you at one time and in one place."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("point of view", new Dictionary<string, object>{{"file", "pointofview"}, {"display", "point of view"}, {"definition", "The way a person sees or understands the things that happen in the world."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             // squinted, gliding and advancing are inflected verb forms. They are keyed as
             // written, with root true, and both display and file hold the base form: squint,
             // glide and advance.
             d.Add("squinted", new Dictionary<string, object>{{"file", "squint"}, {"display", "squint"}, {"definition", "To look carefully at something that is hard to see by partly closing your eyes."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
             d.Add("gliding", new Dictionary<string, object>{{"file", "glide"}, {"display", "glide"}, {"definition", "To move smoothly, quietly, or easily."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
             d.Add("instead of", new Dictionary<string, object>{{"file", "insteadof_2"}, {"display", "instead of"}, {"definition", "A phrase that means you did one thing but not something else."}, {"part", "misc"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("piece of cake", new Dictionary<string, object>{{"file", "pieceofcake"}, {"display", "piece of cake"}, {"definition", "A phrase that means something is very easy to do."}, {"part", "misc"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
             d.Add("jumbled", new Dictionary<string, object>{{"file", "jumbled"}, {"display", "jumbled"}, {"definition", "Describes something that is mixed up or messy."}, {"part", "adjective"}, {"extra", new Dictionary<string, object>{{"type", "antonym"}, {"detail", "neat"}}}, {"root", false}, {"icon", false}});
             d.Add("snowdrift", new Dictionary<string, object>{{"file", "snowdrift"}, {"display", "snowdrift"}, {"definition", "A big pile of snow that is formed by the wind."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "compound word"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
             // untangled is stored under itself with root false and part adjective. It is not
             // reduced to a verb base the way squinted is.
             d.Add("untangled", new Dictionary<string, object>{{"file", "untangled"}, {"display", "untangled"}, {"definition", "Not twisted or messy; the opposite of tangled."}, {"part", "adjective"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "organized"}}}, {"root", false}, {"icon", false}});
             d.Add("desperate", new Dictionary<string, object>{{"file", "desperate"}, {"display", "desperate"}, {"definition", "Describes someone who would do almost anything to change something they don’t like."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("advancing", new Dictionary<string, object>{{"file", "advance"}, {"display", "advance"}, {"definition", "To move towards someone or something."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
             d.Add("legend", new Dictionary<string, object>{{"file", "legend"}, {"display", "legend"}, {"definition", "An old story, often about mysterious or magical things, that many people know but not many people believe."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "myth"}}}, {"root", false}, {"icon", false}});
             // Same case pair as Internet: the capitalized and lower-case keys both point at
             // display Abominable Snowman and file AbominableSnowman. Adding both depends on d
             // having a case-sensitive comparer.
             d.Add("Abominable Snowman", new Dictionary<string, object>{{"file", "AbominableSnowman"}, {"display", "Abominable Snowman"}, {"definition", "A big, hairy, human-like animal that isn't real."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("abominable snowman", new Dictionary<string, object>{{"file", "AbominableSnowman"}, {"display", "Abominable Snowman"}, {"definition", "A big, hairy, human-like animal that isn't real."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("reluctantly", new Dictionary<string, object>{{"file", "reluctantly"}, {"display", "reluctantly"}, {"definition", "When you do something slowly because you don't want to do it."}, {"part", "adverb"}, {"extra", null}, {"root", false}, {"icon", false}});
             // rescued is an adjective entry with root false, while squinted above is a verb entry
             // with root true. Keys with the same -ed shape can therefore carry either root value.
             d.Add("rescued", new Dictionary<string, object>{{"file", "rescued"}, {"display", "rescued"}, {"definition", "Describes someone who has been saved from danger by someone else."}, {"part", "adjective"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "saved"}}}, {"root", false}, {"icon", false}});
        }

        /// <summary>
        /// Adds the 21 DS2038 entries to d, with the same non-null and no-duplicate requirements as
        /// the other two methods.
        /// </summary>
        private static void GetGlossaryWordsForDS2038(Dictionary<string, object> d)
        {
             // taking forever displays take forever, with root true, part verb and an idiom extra
             // all at once. This shows that root and an idiom extra can appear together, and that
             // a multi-word key can map to a different multi-word display.
             d.Add("taking forever", new Dictionary<string, object>{{"file", "takeforever"}, {"display", "take forever"}, {"definition", "A phrase that means you are waiting for something for a very long time."}, {"part", "verb"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", true}, {"icon", false}});
             d.Add("magician", new Dictionary<string, object>{{"file", "magician"}, {"display", "magician"}, {"definition", "Someone who entertains others by doing magic tricks."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             // magician's, with its apostrophe, is a separate key from magician. With exact-match
             // lookup, a token that keeps the possessive finds this entry, and one stripped to
             // magician finds the entry above.
             d.Add("magician's", new Dictionary<string, object>{{"file", "magician"}, {"display", "magician"}, {"definition", "Someone who entertains others by doing magic tricks."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("assistant", new Dictionary<string, object>{{"file", "assistant"}, {"display", "assistant"}, {"definition", "Someone who helps someone else, especially as a job."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "helper"}}}, {"root", false}, {"icon", false}});
             // support here has root false, while supported in DS2036 has root true, although both
             // display support and share the same file and definition.
             d.Add("support", new Dictionary<string, object>{{"file", "support_2"}, {"display", "support"}, {"definition", "To help a person or an idea be successful."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("patience", new Dictionary<string, object>{{"file", "patience"}, {"display", "patience"}, {"definition", "When you wait for something without complaining or being angry."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             // dressed up is part adjective but carries an idiom extra, so idiom entries are not
             // limited to part misc.
             d.Add("dressed up", new Dictionary<string, object>{{"file", "dressedup"}, {"display", "dressed up"}, {"definition", "Describes someone who is wearing clothes that are fancy or special."}, {"part", "adjective"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
             d.Add("amazing", new Dictionary<string, object>{{"file", "amazing"}, {"display", "amazing"}, {"definition", "Good and surprising."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("illusion", new Dictionary<string, object>{{"file", "illusion"}, {"display", "illusion"}, {"definition", "A trick that makes you see something that isn't really happening."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("illusions", new Dictionary<string, object>{{"file", "illusion"}, {"display", "illusion"}, {"definition", "A trick that makes you see something that isn't really happening."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             // injured is a root-true verb form whose display and file are injure, and it carries
             // a synonym extra, hurt.
             d.Add("injured", new Dictionary<string, object>{{"file", "injure"}, {"display", "injure"}, {"definition", "To hurt someone or something."}, {"part", "verb"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "hurt"}}}, {"root", true}, {"icon", false}});
             d.Add("hyperactive", new Dictionary<string, object>{{"file", "hyperactive"}, {"display", "hyperactive"}, {"definition", "Describes something or someone who is excited and does not stay still."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("average", new Dictionary<string, object>{{"file", "average_2"}, {"display", "average"}, {"definition", "About the same as everyone else."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
             // The synonym detail here, amazing, is also a key in this method. The detail is plain
             // text, and nothing here links it to that entry.
             d.Add("impressive", new Dictionary<string, object>{{"file", "impressive"}, {"display", "impressive"}, {"definition", "Describes something that is good or really important."}, {"part", "adjective"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "amazing"}}}, {"root", false}, {"icon", false}});
             d.Add("suspicious", new Dictionary<string, object>{{"file", "suspicious"}, {"display", "suspicious"}, {"definition", "Describes something that seems not quite right or may even seem wrong."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
             // trapdoors is the only key added for this word. None of the three methods adds
             // trapdoor, so a lookup of the singular finds no entry among these.
             d.Add("trapdoors", new Dictionary<string, object>{{"file", "trapdoor"}, {"display", "trapdoor"}, {"definition", "A secret door that is hidden."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "compound word"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
             d.Add("entire", new Dictionary<string, object>{{"file", "entire"}, {"display", "entire"}, {"definition", "All of something."}, {"part", "adjective"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "whole"}}}, {"root", false}, {"icon", false}});
             // reasonable explanation is a two-word noun phrase whose file joins the words with
             // the space removed.
             d.Add("reasonable explanation", new Dictionary<string, object>{{"file", "reasonableexplanation"}, {"display", "reasonable explanation"}, {"definition", "An explanation for something that is hard to believe."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("celebrate", new Dictionary<string, object>{{"file", "celebrate"}, {"display", "celebrate"}, {"definition", "To show that a day or event is important by doing something special or fun."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
             d.Add("reveals", new Dictionary<string, object>{{"file", "reveal"}, {"display", "reveal"}, {"definition", "To tell or show something that nobody knew before."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
             // reveals and convinced end the method as root-true verb forms whose display and file
             // are the base verb. Every entry in all three methods sets icon to false.
             d.Add("convinced", new Dictionary<string, object>{{"file", "convince"}, {"display", "convince"}, {"definition", "To get someone to believe you or do what you want."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
        }
    }
}
