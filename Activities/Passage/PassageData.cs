/*
 * Holds one reading passage's pages, glossary and metadata, and builds them from raw string
 * fields. The string-based constructor turns text into typed values: grade through
 * Convert.ToInt32, type and difficulty through exact-match switches that throw ArgumentException,
 * and the omit flag through a "Yes" check. Both constructors fill the parallel
 * PageInfo/PageHasText lists and the GlossaryInfo list before any lookup method can work. The
 * list-based constructor takes paragraph-audio ranges and footer titles from the per-dataset table
 * in AddSpecialCaseInfo and leaves DataSet, Grade, Type, Difficulty and OmitTitle at their
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;


namespace Imagine.Activities.Passage
{
    /// <summary>
    /// Represents a single passage and everything associated with it.
    /// </summary>
    public class PassageData
    {
        #region Properties

        public int DataSet { get; set; }

        public int Grade { get; set; }

        public PassageType Type { get; set; }

        public PassageDifficulty Difficulty { get; set; }

        public bool OmitTitle { get; set; }

        public string Title { get; set; }

        public string FooterTitle1 { get; set; }

        public string FooterTitle2 { get; set; }

        /// <summary>
        /// Parallel to PageHasText: CreatePageInfo adds and removes entries in both lists together,
        /// so index n refers to the same page in each.
        /// </summary>
        public List<string> PageInfo { get; set; }

        /// <summary>
        /// False for a page whose raw string starts with "PCOMP" (case-sensitive), true otherwise.
        /// </summary>
        public List<bool> PageHasText { get; set; }

        public List<GlossaryWord> GlossaryInfo { get; set; }

        /// <summary>
        /// Only the constructors and AddSpecialCaseInfo assign this, because the setter is private.
        /// </summary>
        public int NumParagraphAudios { get; private set; }

        /// <summary>
        /// Paired by index with EndingParagraphNums. In AddSpecialCaseInfo each group's end equals
        /// the next group's start, and the last end equals NumParagraphAudios; for dataset 5 that
        /// gives {0,4} and {4,6} with 6 audios. Both arrays are null when there are no paragraph
        /// audios.
        /// </summary>
        public int[] StartingParagraphNums { get; set; }

        public int[] EndingParagraphNums { get; set; }

       #endregion

        public PassageData() {}

        /// <summary>
        /// Title is set first because most branches of AddSpecialCaseInfo copy it into
        /// FooterTitle1.
        /// </summary>
        public PassageData(int dataset, string title, List<string> pages, List<string> glossary)
        {
            Title = title;
            CreatePageInfo(pages);
            CreateGlossaryInfo(glossary);
            AddSpecialCaseInfo(dataset);
        }

        /// <summary>
        /// A null grade string becomes 0, and a non-numeric one throws FormatException. When
        /// footer1 is null, the title doubles as the first footer. The paragraph arrays are stored
        /// exactly as passed and may be null.
        /// </summary>
        public PassageData(Activity activity, int dataSet, string grade, string passageType, string level, string omitTitle, string title, string[] pages, 
                        string[] glossary, int numParagraphAudios = 0, int[] startingParagraphNums = null, int[] endingParagraphNums = null,
                        string footer1 = null, string footer2 = null)
        {
            DataSet = dataSet;
            Grade = Convert.ToInt32(grade);
            Type = GetPassageType(passageType);
            Difficulty = GetPassageDifficulty(level);
            OmitTitle = ToBool(omitTitle);
            Title = title;
            FooterTitle1 = footer1;
            if (FooterTitle1 == null)
            {
                FooterTitle1 = title;
            }
            FooterTitle2 = footer2;

            CreatePageInfo(pages);
            CreateGlossaryInfo(glossary);

            NumParagraphAudios = numParagraphAudios;
            StartingParagraphNums = startingParagraphNums;
            EndingParagraphNums = endingParagraphNums;
        }

        /// <summary>
        /// Keys on WordString, so two glossary entries with the same word make Dictionary.Add
        /// throw. The audio fields start null for later filling. GlossaryInfo must already exist,
        /// so this fails on an instance from the parameterless constructor.
        /// </summary>
        public Dictionary<string, PassageGlossaryWord> CreateGlossaryWordDictionary()
        {
            var hashtable = new Dictionary<string, PassageGlossaryWord>();
            foreach (var tempGlossary in GlossaryInfo)
            {
                PassageGlossaryWord wordObject = new PassageGlossaryWord
                    {
                        Word = tempGlossary.WordString,
                        Definition = tempGlossary.DefString,
                        WordAudio = null,
                        DefinitionAudio = null
                    };
                hashtable.Add(tempGlossary.WordString, wordObject);
            }
            return hashtable;
        }

        public List<string> GetGlossaryWords()
        {
            // Keeps glossary order and may contain duplicates.
            return GlossaryInfo.Select(glossaryWord => glossaryWord.WordInTextString).ToList();
        }

        /// <summary>
        /// Every branch assigns all five fields, so any earlier values are overwritten. For
        /// example, dataset 3 gives 6 audios in two groups, 0–3 and 3–6. Datasets 3018–3020 get
        /// fixed tagged footers and no paragraph audio, and any unlisted dataset gets no paragraph
        /// audio with Title as the only footer.
        /// </summary>
        public void AddSpecialCaseInfo(int dataset)
        {
            switch(dataset)
            {
                case 1:
                    NumParagraphAudios = 3;
                    StartingParagraphNums = new int[] {0};
                    EndingParagraphNums = new[] {3};
                    FooterTitle1 = Title;
                    FooterTitle2 = null;
                    break;
                case 2:
                    NumParagraphAudios = 3;
                    StartingParagraphNums = new int[]{0};
                    EndingParagraphNums = new[] { 3 };
                    FooterTitle1 = Title;
                    FooterTitle2 = null;
                    break;
                case 3:
                    NumParagraphAudios = 6;
                    StartingParagraphNums = new int[] { 0, 3};
                    EndingParagraphNums = new[] { 3, 6};
                    FooterTitle1 = Title;
                    FooterTitle2 = null;
                    break;
                case 4:
                    NumParagraphAudios = 6;
                    StartingParagraphNums = new int[]{0, 3};
                    EndingParagraphNums = new[] { 3, 6 };
                    FooterTitle1 = Title;
                    FooterTitle2 = null;
                    break;
                case 5:
                    NumParagraphAudios = 6;
                    StartingParagraphNums = new int[] { 0, 4};
                    EndingParagraphNums = new[] { 4, 6 };
                    FooterTitle1 = Title;
                    FooterTitle2 = null;
                    break;
                case 3018:
                    NumParagraphAudios = 0;
                    StartingParagraphNums = null;
                    EndingParagraphNums = null;
                    FooterTitle1 = "<title>The Inuit Way of Life before the 1800s</title>";
                    FooterTitle2 = "<title>The Inuit Way of Life since the 1800s</title>";
                    break;
                case 3019:
                    NumParagraphAudios = 0;
                    StartingParagraphNums = null;
                    EndingParagraphNums = null;
                    FooterTitle1 = "<title>The Inuit Way of Life before the 1800s</title>";
                    FooterTitle2 = "<title>The Inuit Way of Life since the 1800s</title>";
                    break;
                case 3020:
                    NumParagraphAudios = 0;
                    StartingParagraphNums = null;
                    EndingParagraphNums = null;
                    FooterTitle1 = "<title>The Inuit Way of Life before the 1800s</title>";
                    FooterTitle2 = "<title>The Inuit Way of Life since the 1800s</title>";
                    break;
                default:
                    NumParagraphAudios = 0;
                    StartingParagraphNums = null;
                    EndingParagraphNums = null;
                    FooterTitle1 = Title;
                    FooterTitle2 = null;
                    break;
            }
        }

        /// <summary>
        /// Empties the first page but keeps the entry, so PageInfo stays the same length as
        /// PageHasText. This throws if PageInfo is empty.
        /// </summary>
        public void RemoveQuestions()
        {
            PageInfo[0] = "";
        }

        public GlossaryWord GetGlossaryObject(string wordString)
        {
            // Matches on the whole WordString or on any space-separated token of it,
            // case-sensitively. For example, "solar system" matches both "solar" and "system". The
            // first match in list order wins, and null means no match.
            GlossaryWord returnObject =
                GlossaryInfo.Where(glossaryObject => glossaryObject.WordString == wordString || glossaryObject.WordString.Split(' ').Contains(wordString))
                .FirstOrDefault();
            return returnObject;
        }

        public bool ContainsGlossaryWord(string wordString)
        {
            // The input loses HTML formatting and all spaces and is lowercased. It then counts as
            // a match if it equals a whole lowercased WordInTextString or one of that string's
            // tokens split on space, period or question mark. So "Tundra" matches the in-text form
            // "tundra.", while "solar system" becomes "solarsystem" and matches neither "solar
            // system" nor its tokens.
            bool contains = false;
            wordString = wordString.StripHtmlFormatting();
            wordString = wordString.Replace(" ", "");
            wordString = wordString.ToLower();
            foreach (var glossaryObject in GlossaryInfo)
            {
                if ((glossaryObject.WordInTextString.ToLower() == wordString)
                    || glossaryObject.WordInTextString.ToLower().Split(new string[] { " ", ".", "?" }, StringSplitOptions.RemoveEmptyEntries).Contains(wordString)) 
                {
                    contains = true;
                }
            }
            return contains;
        }

        public string GetGlossaryWordFromTextWord(string textString)
        {
            // Case-insensitive substring test, so "ice" also hits an in-text form such as
            // "Iceberg". The first entry in list order wins, and an unmatched input is returned
            // unchanged.
            var returnObject = GlossaryInfo.Where(glossaryObject => glossaryObject.WordInTextString.ToLower().Contains(textString.ToLower())).FirstOrDefault();
            if (returnObject == null)
            {
                return textString;
            }
            return returnObject.WordString;
        }

        private bool ToBool(string toConvert)
        {
            // Exact, case-sensitive comparison: "yes", null and anything else give false.
            if (toConvert == "Yes")
            {
                return true;
            }
            return false;
        }

        private PassageType GetPassageType(string type)
        {
            switch(type)
            {
                case "Informational":
                    return PassageType.Informational;
                case "C&C Fiction":
                    return PassageType.CCFiction;
                case "C&C Nonfiction":
                    return PassageType.CCNonfiction;
                default:
                    throw new ArgumentException("The passage type is invalid: " + type + ".");
            }
        }

        private PassageDifficulty GetPassageDifficulty(string level)
        {
            switch(level)
            {
                case "Below Basic":
                    return PassageDifficulty.BelowBasic;
                case "Basic":
                    return PassageDifficulty.Basic;
                case "Proficient":
                    return PassageDifficulty.Proficient;
                default:
                    throw new ArgumentException("The passage difficulty is invalid: " + level + ".");
            }
        }

        #region Create PassageInfo Functions

        /// <summary>
        /// Copies pages until the first pair of consecutive blank pages, stopping at the second one
        /// of the pair; a single blank in the middle is kept. It then drops one trailing blank. For
        /// example, ["A","n/a","B","","N/A","C"] breaks at index 4 and collects ["A","n/a","B",""],
        /// and the final trim leaves ["A","n/a","B"]. A null entry throws inside IsBlank.
        /// </summary>
        private void CreatePageInfo(string[] tempPages)
        {
            PageInfo = new List<string>();
            PageHasText = new List<bool>();
            int i;
            for (i = 0; i < tempPages.Length; i++)
            {
                if (i > 0 && IsBlank(tempPages[i]) && IsBlank(tempPages[i - 1]))
                {
                    break;
                }
                PageHasText.Add(!tempPages[i].StartsWith("PCOMP"));
                PageInfo.Add(tempPages[i]);
            }

            // pages with no content are not added. This accounts for
            // a passage ending in a new line
            int lastPage = PageInfo.Count - 1;
            if (lastPage >= 0 && IsBlank(PageInfo[lastPage]))
            {
                PageInfo.RemoveAt(lastPage);
                PageHasText.RemoveAt(lastPage);
            }
        }

        /// <summary>
        /// Mirrors the array overload step for step, so both constructors produce the same PageInfo
        /// and PageHasText for the same pages.
        /// </summary>
        private void CreatePageInfo(List<string> tempPages)
        {
            PageInfo = new List<string>();
            PageHasText = new List<bool>();
            int i;
            for (i = 0; i < tempPages.Count; i++)
            {
                if (i > 0 && IsBlank(tempPages[i]) && IsBlank(tempPages[i - 1]))
                {
                    break;
                }
                PageHasText.Add(!tempPages[i].StartsWith("PCOMP"));
                PageInfo.Add(tempPages[i]);
            }

            // pages with no content are not added. This accounts for
            // a passage ending in a new line
            int lastPage = PageInfo.Count - 1;
            if (lastPage >= 0 && IsBlank(PageInfo[lastPage]))
            {
                PageInfo.RemoveAt(lastPage);
                PageHasText.RemoveAt(lastPage);
            }
        }

        private bool IsBlank(string checkString)
        {
            // "n/a" in any letter case or the empty string counts as blank, but whitespace-only
            // text does not.
            return ((checkString.ToLower() == "n/a") || (checkString == ""));
        }

        private void CreateGlossaryInfo(string[] glossary)
        {
            GlossaryInfo = new List<GlossaryWord>();
            // Reads the flat array as records of five strings: word, in-text form, definition,
            // word audio and definition audio. Index is the 1-based record number, so i = 10 gives
            // 10/5 + 1 = 3. The length must be a multiple of five, or the last partial record
            // indexes past the end.
            for (int i = 0; i < glossary.Length; i+=5)
            {   //i indexes through the string.
                // Unlike IsBlank, this check is case-sensitive, and everything after the first
                // "n/a" word is ignored.
                if (glossary[i] == "n/a") //A word string of n/a means there are no words at all in the glossary.
                {
                    break;
                }
                GlossaryWord tempGlossaryObject = new GlossaryWord()
                {
                    Index = i/5 + 1,
                    WordString = glossary[i],
                    WordInTextString = glossary[i + 1],
                    DefString = glossary[i + 2],
                    WordAudio = glossary[i + 3],
                    DefAudio = glossary[i + 4]
                };
                GlossaryInfo.Add(tempGlossaryObject);
            }
        }

        /// <summary>
        /// Same five-field record layout and "n/a" stop as the array overload.
        /// </summary>
        private void CreateGlossaryInfo(List<string> glossary)
        {
            GlossaryInfo = new List<GlossaryWord>();
            for (int i = 0; i < glossary.Count; i += 5)
            {   //i indexes through the string.
                if (glossary[i] == "n/a") //A word string of n/a means there are no words at all in the glossary.
                {
                    break;
                }
                GlossaryWord tempGlossaryObject = new GlossaryWord()
                {
                    Index = i / 5 + 1,
                    WordString = glossary[i],
                    WordInTextString = glossary[i + 1],
                    DefString = glossary[i + 2],
                    WordAudio = glossary[i + 3],
                    DefAudio = glossary[i + 4]
                };
                GlossaryInfo.Add(tempGlossaryObject);
            }
        }

        #endregion
    }
}
