/*
 * Supplies glossary entries for five word sets. Each set has its own private static method that
 * fills a dictionary passed in by the caller. Every entry is keyed by the word or phrase as
 * written and holds a record with exactly these keys: file, display, definition, part, extra, root
 * and icon. The methods return nothing and keep no state, so the caller owns the dictionary and
 * decides which sets share one. Entries are added with Add, which throws on a key that is already
 * present. Some keys appear in more than one set, so those sets cannot be loaded into one
 * dictionary together.
 */
namespace Imagine.Activities.DecodableBooks
{
	using System.Collections.Generic;
	using System.Linq;

	using QuaviTix;

	public partial class GlossaryData
	{
		/// <summary>
		/// Adds 22 entries to d in place. Many keys are the inflected form found in running text,
		/// such as "whispered", while file and display hold the base form "whisper". A lookup must
		/// therefore use the key's form, not the display word. If d already holds any of these
		/// keys, Add throws ArgumentException partway through, and the entries added before that
		/// point stay in d.
		/// </summary>
		private static void GetGlossaryWordsForDS1006(Dictionary<string, object> d)
		{
			// All values are typed object, so readers must cast them. root and icon hold boxed
			// bools. part holds one of noun, verb, adjective, adverb or misc. extra is either null
			// or a nested dictionary with type and detail keys.
			d.Add("symbol", new Dictionary<string, object>{{"file", "symbol"}, {"display", "symbol"}, {"definition", "A shape or design that represents something else."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add("treasure", new Dictionary<string, object>{{"file", "treasure"}, {"display", "treasure"}, {"definition", "Something valuable or expensive."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add("guide", new Dictionary<string, object>{{"file", "guide"}, {"display", "guide"}, {"definition", "Someone who shows the way or directs others."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			// Here extra records a relation to another word: type names the relation and detail
			// gives the related word. So "holler" is attached to "whisper" as its antonym.
			d.Add("whispered", new Dictionary<string, object>{{"file", "whisper"}, {"display", "whisper"}, {"definition", "To speak very softly."}, {"part", "verb"}, {"extra", new Dictionary<string, object>{{"type", "antonym"}, {"detail", "holler"}}}, {"root", true}, {"icon", true}});
			// Phrase keys contain spaces, so a lookup has to match the whole phrase rather than a
			// single token. The file value drops the space ("no way" becomes "noway"). For this
			// idiom, detail holds no text and only the type is meaningful.
			d.Add("no way", new Dictionary<string, object>{{"file", "noway"}, {"display", "no way"}, {"definition", "An idiom that means \"Could this be true?\""}, {"part", "misc"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
			d.Add("suggested", new Dictionary<string, object>{{"file", "suggest"}, {"display", "suggest"}, {"definition", "To give an idea for others to think about."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("hurried", new Dictionary<string, object>{{"file", "hurry"}, {"display", "hurry"}, {"definition", "To do something in a short amount of time."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("attic", new Dictionary<string, object>{{"file", "attic"}, {"display", "attic"}, {"definition", "A room just below the roof of a house; sometimes the place you put things when you don't need them at the moment."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("groaned", new Dictionary<string, object>{{"file", "groan"}, {"display", "groan"}, {"definition", "To make a long, low sound when you are tired, bored, or mad."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("headed", new Dictionary<string, object>{{"file", "head"}, {"display", "head"}, {"definition", "To move toward something. To head in a direction."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("chimney", new Dictionary<string, object>{{"file", "chimney"}, {"display", "chimney"}, {"definition", "The pipe above a fireplace where the smoke goes."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add("suddenly", new Dictionary<string, object>{{"file", "suddenly"}, {"display", "suddenly"}, {"definition", "Something that happens quickly or unexpectedly."}, {"part", "adverb"}, {"extra", new Dictionary<string, object>{{"type", "antonym"}, {"detail", "gradually"}}}, {"root", false}, {"icon", false}});
			// extra is not limited to synonyms and antonyms. Here type is "compound word" and
			// detail carries no related word.
			d.Add("staircase", new Dictionary<string, object>{{"file", "staircase"}, {"display", "staircase"}, {"definition", "A set of stairs all in a row."}, {"part", "noun"}, {"extra", new Dictionary<string, object>{{"type", "compound word"}, {"detail", ""}}}, {"root", false}, {"icon", true}});
			d.Add("peered", new Dictionary<string, object>{{"file", "peer"}, {"display", "peer"}, {"definition", "To look very carefully at something that is hard to see."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("passage", new Dictionary<string, object>{{"file", "passage"}, {"display", "passage"}, {"definition", "A closed walkway that leads from one room to another."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add("bounded", new Dictionary<string, object>{{"file", "bound"}, {"display", "bound"}, {"definition", "To bounce or move with excitement."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("followed", new Dictionary<string, object>{{"file", "follow"}, {"display", "follow"}, {"definition", "To go behind someone else."}, {"part", "verb"}, {"extra", new Dictionary<string, object>{{"type", "antonym"}, {"detail", "lead"}}}, {"root", true}, {"icon", false}});
			d.Add("nervously", new Dictionary<string, object>{{"file", "nervously"}, {"display", "nervously"}, {"definition", "Acting very worried."}, {"part", "adverb"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "anxiously"}}}, {"root", false}, {"icon", false}});
			d.Add("antique", new Dictionary<string, object>{{"file", "antique"}, {"display", "antique"}, {"definition", "Describes something made a very long time ago, like furniture or jewelry."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("discovery", new Dictionary<string, object>{{"file", "discovery"}, {"display", "discovery"}, {"definition", "Something that you found or saw for the first time."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("heroes", new Dictionary<string, object>{{"file", "hero"}, {"display", "hero"}, {"definition", "Someone who does great or brave things."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			// Not every phrase entry has an extra record: this one has part misc and extra null.
			// Code that reads extra must handle null even for phrases.
			d.Add("no problem", new Dictionary<string, object>{{"file", "noproblem"}, {"display", "no problem"}, {"definition", "A phrase said when it isn't hard to do something."}, {"part", "misc"}, {"extra", null}, {"root", false}, {"icon", false}});
		}

		/// <summary>
		/// Adds ten entries to d in place. Keys here are mostly base forms already, but plurals
		/// such as "bands" and "scientists" still point to singular file and display values. "hail"
		/// is also added by the DS1008 method, so these two sets cannot share a dictionary without
		/// the second Add throwing.
		/// </summary>
		private static void GetGlossaryWordsForDS1007(Dictionary<string, object> d)
		{
			d.Add("bands", new Dictionary<string, object>{{"file", "band"}, {"display", "band"}, {"definition", "In this article, a band is a thin strip of cloud."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			// file cannot always be computed from the key by removing spaces. This simile's file
			// is the shortened "sheetofgray", so each record's file value has to be read as
			// stored.
			d.Add("like a sheet of gray fog", new Dictionary<string, object>{{"file", "sheetofgray"}, {"display", "like a sheet of gray fog"}, {"definition", "This simile means there was a very thin layer of fog, like a sheet."}, {"part", "misc"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("scientists", new Dictionary<string, object>{{"file", "scientist"}, {"display", "scientist"}, {"definition", "Someone who researches and experiments to understand the world around us."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("warn", new Dictionary<string, object>{{"file", "warn"}, {"display", "warn"}, {"definition", "To tell someone something bad will happen before it does."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("trouble", new Dictionary<string, object>{{"file", "trouble"}, {"display", "trouble"}, {"definition", "A bad thing; problem."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("stretch", new Dictionary<string, object>{{"file", "stretch"}, {"display", "stretch"}, {"definition", "To make something longer or wider by pulling it."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("sign", new Dictionary<string, object>{{"file", "sign"}, {"display", "sign"}, {"definition", "Something that gives information or shows what is coming."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			// A single-word adjective can carry an antonym too. Here the detail "light" is
			// attached to "heavy".
			d.Add("heavy", new Dictionary<string, object>{{"file", "heavy"}, {"display", "heavy"}, {"definition", "Describes something that weighs a lot."}, {"part", "adjective"}, {"extra", new Dictionary<string, object>{{"type", "antonym"}, {"detail", "light"}}}, {"root", false}, {"icon", false}});
			d.Add("ruin", new Dictionary<string, object>{{"file", "ruin"}, {"display", "ruin"}, {"definition", "To damage something so it can't be used anymore."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("hail", new Dictionary<string, object>{{"file", "hail"}, {"display", "hail"}, {"definition", "Frozen rain that falls like balls of ice."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
		}

		/// <summary>
		/// Adds 24 entries to d in place. Two phrases are added twice, under a capitalised key and
		/// a lower-case key, with records of equal content. Both Adds succeed only if d's key
		/// comparer tells the two casings apart, as the default ordinal comparer does. With a
		/// case-insensitive comparer, the second Add of each pair throws.
		/// </summary>
		private static void GetGlossaryWordsForDS1008(Dictionary<string, object> d)
		{
			// The key is all lower case, while display capitalises "I". So key and display can
			// differ in case as well as inflection. file is shortened to "justwhat".
			d.Add("just what i needed", new Dictionary<string, object>{{"file", "justwhat"}, {"display", "just what I needed"}, {"definition", "He is saying the opposite of what he means. This is called sarcasm."}, {"part", "misc"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
			d.Add("realize", new Dictionary<string, object>{{"file", "realize"}, {"display", "realize"}, {"definition", "To suddenly understand something."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("I'd be toast", new Dictionary<string, object>{{"file", "imtoast"}, {"display", "I'm toast"}, {"definition", "An idiom that means you are about to get in trouble."}, {"part", "misc"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", true}, {"icon", false}});
			// This lower-case copy gets its own new record instance with the same values. Changing
			// one record through its key does not change the other.
			d.Add("i'd be toast", new Dictionary<string, object>{{"file", "imtoast"}, {"display", "I'm toast"}, {"definition", "An idiom that means you are about to get in trouble."}, {"part", "misc"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", true}, {"icon", false}});
			d.Add("decided", new Dictionary<string, object>{{"file", "decide"}, {"display", "decide"}, {"definition", "To choose something."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("overhanging", new Dictionary<string, object>{{"file", "overhanging"}, {"display", "overhanging"}, {"definition", "Describes something that hangs above you."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add("crouched", new Dictionary<string, object>{{"file", "crouch"}, {"display", "crouch"}, {"definition", "To get closer to the ground by bending your knees or back."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", true}});
			d.Add("squinting", new Dictionary<string, object>{{"file", "squint"}, {"display", "squint"}, {"definition", "To look carefully at something that is hard to see by partly closing your eyes."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("stared", new Dictionary<string, object>{{"file", "stare"}, {"display", "stare"}, {"definition", "To look at something without closing or blinking your eyes."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("mangy", new Dictionary<string, object>{{"file", "mangy"}, {"display", "mangy"}, {"definition", "Dirty."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("bared", new Dictionary<string, object>{{"file", "bare"}, {"display", "bare"}, {"definition", "To uncover something or show something that was hiding. The wolf opened his mouth and showed his teeth."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", true}});
			// The two entries growl and snarl name each other as synonyms. Each direction is
			// stored separately, so an edit to one side is not reflected in the other.
			d.Add("growling", new Dictionary<string, object>{{"file", "growl"}, {"display", "growl"}, {"definition", "To make a deep, low sound, usually when angry."}, {"part", "verb"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "snarl"}}}, {"root", true}, {"icon", false}});
			d.Add("snarled", new Dictionary<string, object>{{"file", "snarl"}, {"display", "snarl"}, {"definition", "To make a deep, low, angry sound."}, {"part", "verb"}, {"extra", new Dictionary<string, object>{{"type", "synonym"}, {"detail", "growl"}}}, {"root", true}, {"icon", false}});
			d.Add("squeezed", new Dictionary<string, object>{{"file", "squeeze"}, {"display", "squeeze"}, {"definition", "To hold on tight or close."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("weapons", new Dictionary<string, object>{{"file", "weapon"}, {"display", "weapon"}, {"definition", "Something used to fight with."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("no luck", new Dictionary<string, object>{{"file", "noluck"}, {"display", "no luck"}, {"definition", "An idiom that means something you tried didn't work."}, {"part", "misc"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
			d.Add("attack", new Dictionary<string, object>{{"file", "attack"}, {"display", "attack"}, {"definition", "To start a fight so you can hurt someone."}, {"part", "verb"}, {"extra", new Dictionary<string, object>{{"type", "antonym"}, {"detail", "protect"}}}, {"root", false}, {"icon", false}});
			// "suddenly" is also added by the DS1006 method, but there its extra names an antonym
			// and here extra is null. The same word can carry different records in different sets.
			// Loading both sets into one dictionary throws at this Add.
			d.Add("suddenly", new Dictionary<string, object>{{"file", "suddenly"}, {"display", "suddenly"}, {"definition", "Something that happens quickly or unexpectedly."}, {"part", "adverb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("bounced", new Dictionary<string, object>{{"file", "bounce"}, {"display", "bounce"}, {"definition", "To spring up or quickly move up and down."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("pounding", new Dictionary<string, object>{{"file", "pound"}, {"display", "pound"}, {"definition", "To beat or fall hard."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			// This record matches the "hail" record added by the DS1007 method, but it is a
			// separate instance. Its key collides with that set in a shared dictionary.
			d.Add("hail", new Dictionary<string, object>{{"file", "hail"}, {"display", "hail"}, {"definition", "Frozen rain that falls like balls of ice."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("yelp", new Dictionary<string, object>{{"file", "yelp"}, {"display", "yelp"}, {"definition", "A short, loud cry. Animals yelp when they are hurt."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			// Like the toast pair, this phrase is added under both casings. It needs a
			// case-sensitive comparer for the second Add to succeed.
			d.Add("All right", new Dictionary<string, object>{{"file", "allright"}, {"display", "all right"}, {"definition", "A phrase that means \"Great!\""}, {"part", "misc"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
			d.Add("all right", new Dictionary<string, object>{{"file", "allright"}, {"display", "all right"}, {"definition", "A phrase that means \"Great!\""}, {"part", "misc"}, {"extra", new Dictionary<string, object>{{"type", "idiom"}, {"detail", ""}}}, {"root", false}, {"icon", false}});
		}

		/// <summary>
		/// Adds seven entries to d in place. "weight" and "weigh" are separate keys with separate
		/// records, one a noun and one a verb, so they never collide. "gravity" is also added by
		/// the DS1010 method, so these two sets cannot share a dictionary.
		/// </summary>
		private static void GetGlossaryWordsForDS1009(Dictionary<string, object> d)
		{
			d.Add("weight", new Dictionary<string, object>{{"file", "weight"}, {"display", "weight"}, {"definition", "A measurement of how heavy something is."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("planet", new Dictionary<string, object>{{"file", "planet"}, {"display", "planet"}, {"definition", "The Earth is a planet. Planets follow a path around the sun."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
			d.Add("weigh", new Dictionary<string, object>{{"file", "weigh"}, {"display", "weigh"}, {"definition", "To measure how heavy something is."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("gravity", new Dictionary<string, object>{{"file", "gravity"}, {"display", "gravity"}, {"definition", "A force that pulls objects toward a planet or star."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("surface", new Dictionary<string, object>{{"file", "surface"}, {"display", "surface"}, {"definition", "The top or outer layer of an object. "}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			// Here the key "measures" maps to the base form "measure". Both root and icon are
			// true, so the two flags are independent of each other.
			d.Add("measures", new Dictionary<string, object>{{"file", "measure"}, {"display", "measure"}, {"definition", "To find the length or weight of something."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", true}});
			d.Add("astronaut", new Dictionary<string, object>{{"file", "astronaut"}, {"display", "astronaut"}, {"definition", "Someone who travels in space."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", true}});
		}

		/// <summary>
		/// Adds ten entries to d in place. The key "scientist" is singular, while the DS1007 method
		/// uses the plural "scientists", and both map to file "scientist". Those two sets therefore
		/// do not collide on this word.
		/// </summary>
		private static void GetGlossaryWordsForDS1010(Dictionary<string, object> d)
		{
			d.Add("star student", new Dictionary<string, object>{{"file", "starstudent"}, {"display", "star student"}, {"definition", "Someone who does very well in school."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("discovered", new Dictionary<string, object>{{"file", "discover"}, {"display", "discover"}, {"definition", "To find a new place or to figure something out for the first time."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("college", new Dictionary<string, object>{{"file", "college"}, {"display", "college"}, {"definition", "A school you go to after high school."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("disease", new Dictionary<string, object>{{"file", "disease"}, {"display", "disease"}, {"definition", "Something that makes you very sick."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("created", new Dictionary<string, object>{{"file", "create"}, {"display", "create"}, {"definition", "To make something."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			// Same content as the "gravity" record added by the DS1009 method. Loading both sets
			// into one dictionary throws at this Add.
			d.Add("gravity", new Dictionary<string, object>{{"file", "gravity"}, {"display", "gravity"}, {"definition", "A force that pulls objects toward a planet or star."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("amazed", new Dictionary<string, object>{{"file", "amaze"}, {"display", "amaze"}, {"definition", "To surprise someone in a good way."}, {"part", "verb"}, {"extra", null}, {"root", true}, {"icon", false}});
			d.Add("famous", new Dictionary<string, object>{{"file", "famous"}, {"display", "famous"}, {"definition", "Well-known; when everybody knows you."}, {"part", "adjective"}, {"extra", null}, {"root", false}, {"icon", false}});
			// Only this singular form is a key in this set. Text containing "scientists" finds no
			// entry here unless the DS1007 set is also loaded.
			d.Add("scientist", new Dictionary<string, object>{{"file", "scientist"}, {"display", "scientist"}, {"definition", "Someone who researches and experiments to understand the world around us."}, {"part", "noun"}, {"extra", null}, {"root", false}, {"icon", false}});
			d.Add("study", new Dictionary<string, object>{{"file", "study"}, {"display", "study"}, {"definition", "To learn about something."}, {"part", "verb"}, {"extra", null}, {"root", false}, {"icon", false}});
		}

	}
}
