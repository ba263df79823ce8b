/*
 * Fills dictionaries that the caller supplies with glossary entries, using one private static
 * method per word list. Each method writes word keys straight into the dictionary it is handed.
 * Every key is a word or phrase exactly as it would be looked up, and every value is a new inner
 * dictionary with the same seven fields: file, display, definition, part, extra, root and icon.
 * The methods keep no state of their own, so all their effects land in the argument. Because Add
 * is used throughout, a key already present in that dictionary makes the call throw partway
 * through, and the entries added before it stay in place. Inner values are typed object, so
 * readers must cast them: root and icon are boxed bools, and extra is null in every entry here.
 */
using System.Collections.Generic;

namespace Imagine.Activities.DecodableBooks
{
    public partial class GlossaryData
    {
        /// <summary>
        /// Adds five entries. The inflected keys "followed", "whispered" and "whirring" point at
        /// their base forms in both file and display and carry root true. The two multi-word feeder
        /// keys keep their spaced wording in display, drop the space in file, and are the only
        /// entries in this list with icon true. Each Add builds its own inner dictionary, so later
        /// changes to one entry's fields leave the others untouched.
        /// </summary>
        private static void GetGlossaryWordsForDS3003(Dictionary<string, object> d)
        {
            // In every entry, file is a lowercase form with no spaces, display is the text shown,
            // definition and part are plain strings, extra is null, and root and icon are bools.
            d.Add("followed", new Dictionary<string, object>() { { "file", "follow" }, { "display", "follow" }, { "definition", "To go behind someone else." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("whispered", new Dictionary<string, object>() { { "file", "whisper" }, { "display", "whisper" }, { "definition", "To speak very softly." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // The key contains a space, so a lookup matches only with the whole phrase;
            // "hummingbird" alone is not a key here.
            d.Add("hummingbird feeder", new Dictionary<string, object>() { { "file", "hummingbirdfeeder" }, { "display", "hummingbird feeder" }, { "definition", "A container that holds a sweet liquid hummingbirds like to drink." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("feeder port", new Dictionary<string, object>() { { "file", "feederport" }, { "display", "feeder port" }, { "definition", "A hole in a feeder that a bird can get food out of." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            // The key and display differ by more than a suffix ("whirring" to "whir"), so a lookup
            // needs the exact inflected key listed here.
            d.Add("whirring", new Dictionary<string, object>() { { "file", "whir" }, { "display", "whir" }, { "definition", "To make a quiet sound by moving very fast." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
        }

        /// <summary>
        /// Adds seven entries that mix nouns, an adjective and verbs. The three past-tense keys
        /// ("panicked", "included", "presented") are the ones flagged root true, and each resolves
        /// to its base verb in file and display.
        /// </summary>
        private static void GetGlossaryWordsForDS3004(Dictionary<string, object> d)
        {
            d.Add("project", new Dictionary<string, object>() { { "file", "project" }, { "display", "project" }, { "definition", "Work done on a certain school subject that takes careful planning." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("favorite", new Dictionary<string, object>() { { "file", "favorite" }, { "display", "favorite" }, { "definition", "The person or thing that you like the most." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("poster", new Dictionary<string, object>() { { "file", "poster" }, { "display", "poster" }, { "definition", "A big, stiff piece of paper used to display pictures or information." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("panicked", new Dictionary<string, object>() { { "file", "panic" }, { "display", "panic" }, { "definition", "To suddenly feel frightened or worried." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("included", new Dictionary<string, object>() { { "file", "include" }, { "display", "include" }, { "definition", "To make something part of something else." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("drool", new Dictionary<string, object>() { { "file", "drool" }, { "display", "drool" }, { "definition", "A liquid that comes from the mouth; saliva." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // File is "present_2" while display is "present", so code that takes the file string
            // and code that shows the display string get different values for the same entry. The
            // definition states the sense the story uses.
            d.Add("presented", new Dictionary<string, object>() { { "file", "present_2" }, { "display", "present" }, { "definition", "In this story, present means to share an object or idea with a group of people." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
        }

        /// <summary>
        /// Adds four entries, all with root false. "hibernation" and "hibernate" are separate keys
        /// with their own definitions and parts of speech, so each spelling resolves to its own
        /// entry rather than one pointing at the other.
        /// </summary>
        private static void GetGlossaryWordsForDS3005(Dictionary<string, object> d)
        {
            d.Add("energy", new Dictionary<string, object>() { { "file", "energy" }, { "display", "energy" }, { "definition", "The strength to move, work, and do things." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("hibernation", new Dictionary<string, object>() { { "file", "hibernation" }, { "display", "hibernation" }, { "definition", "When an animal lowers its body temperature and slows its heart rate for a long time." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("hibernate", new Dictionary<string, object>() { { "file", "hibernate" }, { "display", "hibernate" }, { "definition", "To slow down heart rate and lower body temperature to save energy during long periods when food is hard to find." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("temperature", new Dictionary<string, object>() { { "file", "temperature" }, { "display", "temperature" }, { "definition", "A measure of how hot or cold something is." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds entries for three single words plus two multi-word names, and makes each name
        /// reachable through several keys. "Latin American" is stored under "Latin", "latin",
        /// "American" and "american". "Nobel Prize for Literature" is stored under each capitalised
        /// word, its lowercase form, and the full phrase in both casings, all with identical field
        /// values. For example, a lookup of "Prize" and a lookup of "nobel prize for literature"
        /// both return display "Nobel Prize for Literature" and file "nobelprizeforliterature". The
        /// word "for" on its own is not a key.
        /// </summary>
        private static void GetGlossaryWordsForDS3006(Dictionary<string, object> d)
        {
            // The key is lowercase while display is capitalised "Chile", so the key is what a
            // lookup must match and display is what gets shown. Icon is true for this place name.
            d.Add("chile", new Dictionary<string, object>() { { "file", "chile" }, { "display", "Chile" }, { "definition", "A country in South America." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("talent", new Dictionary<string, object>() { { "file", "talent" }, { "display", "talent" }, { "definition", "Skill and ability to do something well." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("published", new Dictionary<string, object>() { { "file", "publish" }, { "display", "publish" }, { "definition", "To put your writing in a magazine or book so that others can read it." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Pairs of keys that differ only in case succeed only if the dictionary passed in
            // compares keys case-sensitively, as the default string comparer does. With a
            // case-insensitive comparer, the Add on the next line throws ArgumentException.
            d.Add("Latin", new Dictionary<string, object>() { { "file", "latinamerican" }, { "display", "Latin American" }, { "definition", "Someone from one of the countries of South America and Central America." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("latin", new Dictionary<string, object>() { { "file", "latinamerican" }, { "display", "Latin American" }, { "definition", "Someone from one of the countries of South America and Central America." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("American", new Dictionary<string, object>() { { "file", "latinamerican" }, { "display", "Latin American" }, { "definition", "Someone from one of the countries of South America and Central America." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("american", new Dictionary<string, object>() { { "file", "latinamerican" }, { "display", "Latin American" }, { "definition", "Someone from one of the countries of South America and Central America." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // Each of these keys creates a new inner dictionary with the same values, so the
            // entries share text but not objects.
            d.Add("nobel", new Dictionary<string, object>() { { "file", "nobelprizeforliterature" }, { "display", "Nobel Prize for Literature" }, { "definition", "A famous prize given each year to someone who has done important writing." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("Nobel", new Dictionary<string, object>() { { "file", "nobelprizeforliterature" }, { "display", "Nobel Prize for Literature" }, { "definition", "A famous prize given each year to someone who has done important writing." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("prize", new Dictionary<string, object>() { { "file", "nobelprizeforliterature" }, { "display", "Nobel Prize for Literature" }, { "definition", "A famous prize given each year to someone who has done important writing." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("Prize", new Dictionary<string, object>() { { "file", "nobelprizeforliterature" }, { "display", "Nobel Prize for Literature" }, { "definition", "A famous prize given each year to someone who has done important writing." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("literature", new Dictionary<string, object>() { { "file", "nobelprizeforliterature" }, { "display", "Nobel Prize for Literature" }, { "definition", "A famous prize given each year to someone who has done important writing." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("Literature", new Dictionary<string, object>() { { "file", "nobelprizeforliterature" }, { "display", "Nobel Prize for Literature" }, { "definition", "A famous prize given each year to someone who has done important writing." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The whole-phrase keys sit alongside the single-word keys above. A multi-word key
            // only matches a lookup with exactly the same spacing and casing.
            d.Add("nobel prize for literature", new Dictionary<string, object>() { { "file", "nobelprizeforliterature" }, { "display", "Nobel Prize for Literature" }, { "definition", "A famous prize given each year to someone who has done important writing." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("Nobel Prize for Literature", new Dictionary<string, object>() { { "file", "nobelprizeforliterature" }, { "display", "Nobel Prize for Literature" }, { "definition", "A famous prize given each year to someone who has done important writing." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The key is plural while file and display use the singular form.
            d.Add("accomplishments", new Dictionary<string, object>() { { "file", "accomplishment" }, { "display", "accomplishment" }, { "definition", "Something that is finished well after a lot of hard work." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds six entries. "predators" and "vibrates" map to their singular or base forms and
        /// carry root true, while the other four keys equal their display text and carry root
        /// false. "sensitive" and "injured" are tagged adjective, which is stored in the part field
        /// as a plain string.
        /// </summary>
        private static void GetGlossaryWordsForDS3007(Dictionary<string, object> d)
        {
            d.Add("predators", new Dictionary<string, object>() { { "file", "predator" }, { "display", "predator" }, { "definition", "An animal that hunts and eats other animals." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("sensitive", new Dictionary<string, object>() { { "file", "sensitive" }, { "display", "sensitive" }, { "definition", "Able to detect very small changes or amounts of something." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("injured", new Dictionary<string, object>() { { "file", "injured" }, { "display", "injured" }, { "definition", "Hurt or wounded." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("organ", new Dictionary<string, object>() { { "file", "organ" }, { "display", "organ" }, { "definition", "A part of the body that has a specific purpose." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("vibrates", new Dictionary<string, object>() { { "file", "vibrate" }, { "display", "vibrate" }, { "definition", "To make very small, fast shaking movements." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("survive", new Dictionary<string, object>() { { "file", "survive" }, { "display", "survive" }, { "definition", "To continue living." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds five entries, four of them plural nouns reduced to the singular in file and
        /// display, with root true. "natural resources" keeps its space in display but not in file,
        /// and its key needs the full two-word phrase to match. "discard" is the only key equal to
        /// its display and the only verb in this list.
        /// </summary>
        private static void GetGlossaryWordsForDS3008(Dictionary<string, object> d)
        {
            d.Add("natural resources", new Dictionary<string, object>() { { "file", "naturalresource" }, { "display", "natural resource" }, { "definition", "Something in nature that people can use." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            // The irregular plural "factories" is listed explicitly as its own key with "factory"
            // as file and display.
            d.Add("factories", new Dictionary<string, object>() { { "file", "factory" }, { "display", "factory" }, { "definition", "A place where goods are made using machines." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("chemicals", new Dictionary<string, object>() { { "file", "chemical" }, { "display", "chemical" }, { "definition", "Something used in chemistry, usually a liquid." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("materials", new Dictionary<string, object>() { { "file", "material" }, { "display", "material" }, { "definition", "Something used for making something else." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("discard", new Dictionary<string, object>() { { "file", "discard" }, { "display", "discard" }, { "definition", "To throw away, or get rid of, something." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds eight entries. The two island names, "tahiti" and "bermuda", use lowercase keys,
        /// capitalised display text and icon true. The three plural nouns "continents",
        /// "exoskeletons" and "currents" map to singular forms with root true.
        /// </summary>
        private static void GetGlossaryWordsForDS3009(Dictionary<string, object> d)
        {
            d.Add("continents", new Dictionary<string, object>() { { "file", "continent" }, { "display", "continent" }, { "definition", "One of seven large bodies of land on the earth. These areas are separated from each other by water." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            // The definition holds escaped double quotes, so the stored string contains literal
            // quote characters around the example phrases.
            d.Add("volcanic", new Dictionary<string, object>() { { "file", "volcanic" }, { "display", "volcanic" }, { "definition", "Describes something caused by a volcano, as in \"volcanic eruption\" or \"volcanic ash\"." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("tahiti", new Dictionary<string, object>() { { "file", "tahiti" }, { "display", "Tahiti" }, { "definition", "An island in the Pacific Ocean." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("exoskeletons", new Dictionary<string, object>() { { "file", "exoskeleton" }, { "display", "exoskeleton" }, { "definition", "A skeleton on the outside of an animal's body that supports and protects it. The shells of insects, snails, and crabs are examples of exoskeletons." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("bermuda", new Dictionary<string, object>() { { "file", "bermuda" }, { "display", "Bermuda" }, { "definition", "A group of Islands in the Atlantic Ocean." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("coral", new Dictionary<string, object>() { { "file", "coral" }, { "display", "coral" }, { "definition", "A hard substance made of the bones of tiny sea creatures." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("erosion", new Dictionary<string, object>() { { "file", "erosion" }, { "display", "erosion" }, { "definition", "The process of wind, rain, or other forces gradually breaking something down." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The definition names the sense used in the reading, setting it apart from other
            // meanings of "current".
            d.Add("currents", new Dictionary<string, object>() { { "file", "current" }, { "display", "current" }, { "definition", "In this article, current is the movement of water in a river, lake, or ocean." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
        }

        /// <summary>
        /// Adds eleven entries. Four inflected keys map to base forms with root true ("achieving"
        /// to "achieve", "stories" to "story", "traditions" and "ancestors" to singulars). "walks
        /// of life" maps to "walk of life", with the plural on its first word, and its file is
        /// "walkoflife". The other six keep key, file and display equal, with root false.
        /// </summary>
        private static void GetGlossaryWordsForDS3010(Dictionary<string, object> d)
        {
            d.Add("civilization", new Dictionary<string, object>() { { "file", "civilization" }, { "display", "civilization" }, { "definition", "A well-organized society." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("advanced", new Dictionary<string, object>() { { "file", "advanced" }, { "display", "advanced" }, { "definition", "Very modern or better than normal." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("society", new Dictionary<string, object>() { { "file", "society" }, { "display", "society" }, { "definition", "A large group of people who share customs and rules." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("ancient", new Dictionary<string, object>() { { "file", "ancient" }, { "display", "ancient" }, { "definition", "Describes something that is very, very old." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("achieving", new Dictionary<string, object>() { { "file", "achieve" }, { "display", "achieve" }, { "definition", "To get a good result." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("pyramid", new Dictionary<string, object>() { { "file", "pyramid" }, { "display", "pyramid" }, { "definition", "A large building that has four walls shaped like a triangle that meet at a point." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The definition uses the building-floor sense of "story" rather than the narrative
            // one, and the plural key "stories" resolves to it.
            d.Add("stories", new Dictionary<string, object>() { { "file", "story" }, { "display", "story" }, { "definition", "A level or floor of a building." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("pottery", new Dictionary<string, object>() { { "file", "pottery" }, { "display", "pottery" }, { "definition", "Jars or other objects made from baked clay." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("traditions", new Dictionary<string, object>() { { "file", "tradition" }, { "display", "tradition" }, { "definition", "A way of doing things that has been done for a long time." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("ancestors", new Dictionary<string, object>() { { "file", "ancestor" }, { "display", "ancestor" }, { "definition", "A family member who lived long ago." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("walks of life", new Dictionary<string, object>() { { "file", "walkoflife" }, { "display", "walk of life" }, { "definition", "The kind of job someone has or their place in society." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
        }

        /// <summary>
        /// Adds five entries whose keys equal their display text, apart from "philippines", whose
        /// display is capitalised and whose icon is true. All five carry root false, and
        /// "gracefully" is the only adverb in these lists.
        /// </summary>
        private static void GetGlossaryWordsForDS3011(Dictionary<string, object> d)
        {
            d.Add("philippines", new Dictionary<string, object>() { { "file", "philippines" }, { "display", "Philippines" }, { "definition", "A country made up of many islands in Southeast Asia." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", true } });
            d.Add("furniture", new Dictionary<string, object>() { { "file", "furniture" }, { "display", "furniture" }, { "definition", "Objects such as chairs, beds, and tables." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("gracefully", new Dictionary<string, object>() { { "file", "gracefully" }, { "display", "gracefully" }, { "definition", "In a smooth, beautiful way." }, { "part", "adverb" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The definition uses a typographic apostrophe rather than the ASCII one, so any text
            // comparison or font must handle that character.
            d.Add("determined", new Dictionary<string, object>() { { "file", "determined" }, { "display", "determined" }, { "definition", "Having such a strong wish to do something that you won’t let anything stop you from doing it." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("rhythm", new Dictionary<string, object>() { { "file", "rhythm" }, { "display", "rhythm" }, { "definition", "A beat or sound that is repeated in a pattern." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds ten entries, including both a base and an inflected key for two verbs. "sigh" and
        /// "sighed" share file and display but differ in root (false for the base key, true for the
        /// inflected one), and "rake" and "raking" follow the same pattern. The other inflected
        /// keys, "poisoned" and "wrinkled", also map to base forms with root true.
        /// </summary>
        private static void GetGlossaryWordsForDS3012(Dictionary<string, object> d)
        {
            // The base key and its inflected form are separate entries, so a lookup of either gets
            // a complete record without following a link to the other.
            d.Add("sigh", new Dictionary<string, object>() { { "file", "sigh" }, { "display", "sigh" }, { "definition", "To make a long sound by breathing in and out, usually to show that you are bored, disappointed, or tired." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("sighed", new Dictionary<string, object>() { { "file", "sigh" }, { "display", "sigh" }, { "definition", "To make a long sound by breathing in and out, usually to show that you are bored, disappointed, or tired." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("ruler", new Dictionary<string, object>() { { "file", "ruler" }, { "display", "ruler" }, { "definition", "A king, queen, or someone else with official power over a country." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("refrigerator", new Dictionary<string, object>() { { "file", "refrigerator" }, { "display", "refrigerator" }, { "definition", "A piece of electrical equipment that keeps food cool." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("chore", new Dictionary<string, object>() { { "file", "chore" }, { "display", "chore" }, { "definition", "A small job that you have to do often." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("horrible", new Dictionary<string, object>() { { "file", "horrible" }, { "display", "horrible" }, { "definition", "Very bad." }, { "part", "adjective" }, { "extra", null }, { "root", false }, { "icon", false } });
            // The definition contains an en dash, which is a non-ASCII character like the
            // apostrophe in an earlier list.
            d.Add("poisoned", new Dictionary<string, object>() { { "file", "poison" }, { "display", "poison" }, { "definition", "To give someone poison – something that can cause death or sickness." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("wrinkled", new Dictionary<string, object>() { { "file", "wrinkle" }, { "display", "wrinkle" }, { "definition", "To make something have small lines or folds in it. For example, you can wrinkle paper by crumpling it, or you can wrinkle your nose by scrunching it." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("raking", new Dictionary<string, object>() { { "file", "rake" }, { "display", "rake" }, { "definition", "To use a tool called a rake to level the dirt or gather dead leaves on the ground." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            // Both "raking" and "rake" exist as independent keys; each must be absent from the
            // dictionary passed in, or this Add throws.
            d.Add("rake", new Dictionary<string, object>() { { "file", "rake" }, { "display", "rake" }, { "definition", "To use a tool called a rake to level the dirt or gather dead leaves from the ground." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds five entries. The inflected keys "packages" and "sprouted" map to "package" and
        /// "sprout" with root true, and the other three use their key as file and display with root
        /// false.
        /// </summary>
        private static void GetGlossaryWordsForDS3013(Dictionary<string, object> d)
        {
            d.Add("hue", new Dictionary<string, object>() { { "file", "hue" }, { "display", "hue" }, { "definition", "A color." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("cultivate", new Dictionary<string, object>() { { "file", "cultivate" }, { "display", "cultivate" }, { "definition", "To plant and care for a crop." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("packages", new Dictionary<string, object>() { { "file", "package" }, { "display", "package" }, { "definition", "A container that holds things; for example, a package of cookies or a package of seeds." }, { "part", "noun" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("sprouted", new Dictionary<string, object>() { { "file", "sprout" }, { "display", "sprout" }, { "definition", "To start to grow." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("patience", new Dictionary<string, object>() { { "file", "patience" }, { "display", "patience" }, { "definition", "When you wait for something without complaining or being angry." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds five entries. "belongings" and "rights" stay plural in file and display and keep
        /// root false. "preserved" is the only key here mapped to a base form, with root true.
        /// </summary>
        private static void GetGlossaryWordsForDS3014(Dictionary<string, object> d)
        {
            d.Add("belongings", new Dictionary<string, object>() { { "file", "belongings" }, { "display", "belongings" }, { "definition", "The things someone owns or has, like clothes, toys, and books." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("rights", new Dictionary<string, object>() { { "file", "rights" }, { "display", "rights" }, { "definition", "Things you should be allowed to do or have." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("document", new Dictionary<string, object>() { { "file", "document" }, { "display", "document" }, { "definition", "A piece of paper containing official information." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("preserved", new Dictionary<string, object>() { { "file", "preserve" }, { "display", "preserve" }, { "definition", "To save something from harm or destruction." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("privacy", new Dictionary<string, object>() { { "file", "privacy" }, { "display", "privacy" }, { "definition", "Being alone and not seen or heard by others." }, { "part", "noun" }, { "extra", null }, { "root", false }, { "icon", false } });
        }

        /// <summary>
        /// Adds three verb entries. "dusted" maps to "dust" with root true, while "swipe" and
        /// "comprehend" are already base forms with root false. As with every method here, a null
        /// dictionary argument makes the first Add throw NullReferenceException, and nothing is
        /// added.
        /// </summary>
        private static void GetGlossaryWordsForDS3015(Dictionary<string, object> d)
        {
            d.Add("swipe", new Dictionary<string, object>() { { "file", "swipe" }, { "display", "swipe" }, { "definition", "To steal something." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
            d.Add("dusted", new Dictionary<string, object>() { { "file", "dust" }, { "display", "dust" }, { "definition", "To brush your clothes with your hands to remove dust or dirt." }, { "part", "verb" }, { "extra", null }, { "root", true }, { "icon", false } });
            d.Add("comprehend", new Dictionary<string, object>() { { "file", "comprehend" }, { "display", "comprehend" }, { "definition", "To understand." }, { "part", "verb" }, { "extra", null }, { "root", false }, { "icon", false } });
        }
    }
}
