/*
 * Loads one dataset's glossary and story pages from a WhatsTheStoryDataProvider when constructed,
 * then answers read queries about them. The constructor stores the dataset number and provider,
 * then fills a glossary dictionary and a list of pages numbered from 1. Each page's screen
 * positions come from the nested PointData table for that dataset, looked up by string keys built
 * from the page number. The glossary and page getters read only these cached structures. The
 * story-map, title and quiz-text getters go to the provider with the stored dataset number on
 * every call. No public member changes the cached data, but a list returned by
 * GetPageClickableWords is the stored one, so a caller can still change it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;

namespace Imagine.Activities.WhatsTheStory
{
    /// <summary>
    /// Each instance serves exactly one dataset, because _dataset is readonly and is set only in
    /// the constructor. All provider calls and the point table depend on that number.
    /// </summary>
    public class WhatsTheStoryDatasetData
    {
        /// <summary>
        /// Holds the definition and part of speech for one glossary entry. The word itself is the
        /// dictionary key, so it is not stored here.
        /// </summary>
        private class GlossaryWordData
        {
            /// <summary>
            /// Comes from the provider's GetGlossaryWordDefinition for the same index as the word.
            /// </summary>
            public string Definition { get; set; }
            /// <summary>
            /// Comes from the provider's GetGlossaryWordPartOfSpeech for the same index as the
            /// word.
            /// </summary>
            public string PartOfSpeech { get; set; }
        }

        /// <summary>
        /// Cached content for one page, filled once in BuildPageData. The page getters reach it
        /// through the list index pageNumber - 1.
        /// </summary>
        private class PageData
        {
            /// <summary>
            /// Holds the 1-based page number, equal to the list index plus one. The getters index
            /// the list directly and never read this property.
            /// </summary>
            public int PageNumber { get; set; }

            /// <summary>
            /// Read from the PointData table under the key "graphicLocation" followed by the page
            /// number.
            /// </summary>
            public Point PageIllustrationLocation { get; set; }

            /// <summary>
            /// Provider text for this page's first text area. GetPageLeftSideText returns an empty
            /// string instead of this for dataset 9.
            /// </summary>
            public string PageLeftSideText { get; set; }
            /// <summary>
            /// Read from the PointData table under the key "textPoint" + page number + "a", for
            /// example textPoint2a for page 2.
            /// </summary>
            public Point PageLeftSideLocation { get; set; }

            /// <summary>
            /// Provider text for this page's second text area. As with the left side, dataset 9
            /// returns an empty string from the getter.
            /// </summary>
            public string PageRightSideText { get; set; }
            /// <summary>
            /// Read from the PointData table under the key "textPoint" + page number + "b".
            /// </summary>
            public Point PageRightSideLocation { get; set; }

            /// <summary>
            /// Words the provider lists for this page, in provider order, with repeats kept. It is
            /// null rather than empty when the provider returned no clickable data for the page.
            /// </summary>
            public List<string> PageClickableWords { get; set; }
        }

        /// <summary>
        /// The provider is read during construction to build the caches, and again on every call by
        /// the forwarding getters.
        /// </summary>
        private readonly WhatsTheStoryDataProvider _dataProvider;

        /// <summary>
        /// Maps each glossary word to its definition and part of speech. It is built once in the
        /// constructor and uses the default string comparer, so lookups are case-sensitive.
        /// </summary>
        private Dictionary<string, GlossaryWordData> _glossaryWordDictionary;
        /// <summary>
        /// Maps every distinct clickable word found on any page to the glossary word its entry
        /// names. When several pages list the same word, the first page in order decides the
        /// mapping.
        /// </summary>
        private Dictionary<string, string> _clickableWordToGlossaryWordDictionary;

        /// <summary>
        /// Pages in order, with index 0 holding page 1.
        /// </summary>
        private List<PageData> _pages;
        /// <summary>
        /// Passed to every provider call. It also chooses the PointData table, the dataset 9
        /// empty-text case and the even-number rule in GetCompletedStoryMapTitle.
        /// </summary>
        private readonly int _dataset;


        /// <summary>
        /// Builds all cached data eagerly. Provider failures, duplicate glossary words or missing
        /// layout keys therefore throw here, and no partly built object is returned.
        /// </summary>
        public WhatsTheStoryDatasetData(WhatsTheStoryDataProvider dataProvider, int dataset)
        {
            // Both fields must be assigned before the build calls below, because both builders
            // read _dataset and _dataProvider.
            _dataset = dataset;
            _dataProvider = dataProvider;

            // Touches only _glossaryWordDictionary, so its order relative to BuildPageData does
            // not matter. Nothing checks that a clickable word's glossary word is actually in this
            // glossary.
            BuildGlossaryWordDictionary();

            // Fills _pages and _clickableWordToGlossaryWordDictionary. Every page and
            // clickable-word getter depends on this having run.
            BuildPageData();
        }

        /// <summary>
        /// Like the other three completed story-map getters, it forwards to the provider on each
        /// call and caches nothing.
        /// </summary>
        public string GetCompletedStoryMapSetting()
        {
            return _dataProvider.GetCompletedStoryMapSetting(_dataset);
        }

        public string GetCompletedStoryMapCharacter()
        {
            return _dataProvider.GetCompletedStoryMapCharacter(_dataset);
        }

        public string GetCompletedStoryMapProblem()
        {
            return _dataProvider.GetCompletedStoryMapProblem(_dataset);
        }

        public string GetCompletedStoryMapSolution()
        {
            return _dataProvider.GetCompletedStoryMapSolution(_dataset);
        }

        /// <summary>
        /// Asks the provider for this dataset's own title on each call.
        /// </summary>
        public string GetBookTitle()
        {
            return _dataProvider.GetBookTitle(_dataset);
        }

        /// <summary>
        /// For an even dataset, returns the provider's title for the dataset one below. For an odd
        /// dataset, returns null, so callers must be ready for null.
        /// </summary>
        public string GetCompletedStoryMapTitle()
        {
            // Example: dataset 4 gives 4 % 2 == 0 and returns GetBookTitle(3), while dataset 5
            // gives a remainder of 1 and falls through to null.
            if (_dataset % 2 == 0)
            {
                return _dataProvider.GetBookTitle(_dataset - 1);
            }
            return null;
        }

        /// <summary>
        /// Counts distinct glossary words. This matches the provider's glossary count whenever
        /// construction succeeded, because a duplicate word would have thrown during the build.
        /// </summary>
        public int GetNumberOfWords()
        {
            return _glossaryWordDictionary.Count;
        }

        /// <summary>
        /// Builds a new list from the keys on each call, so changing the returned list does not
        /// affect the glossary.
        /// </summary>
        public List<string> GetGlossaryWords()
        {
            return _glossaryWordDictionary.Keys.ToList();
        }

        /// <summary>
        /// Throws KeyNotFoundException when word is not a glossary word. The match is exact and
        /// case-sensitive.
        /// </summary>
        public string GetGlossaryWordPartOfSpeech(string word)
        {
            return _glossaryWordDictionary[word].PartOfSpeech;
        }

        /// <summary>
        /// Same lookup rules as GetGlossaryWordPartOfSpeech: an unknown word throws
        /// KeyNotFoundException.
        /// </summary>
        public string GetGlossaryWordDefinition(string word)
        {
            return _glossaryWordDictionary[word].Definition;
        }

        /// <summary>
        /// Reads entries 0 to count minus 1 by index. The word, definition and part of speech come
        /// from three separate provider calls using the same index, so the provider must keep those
        /// three lists aligned.
        /// </summary>
        private void BuildGlossaryWordDictionary()
        {
            // A fresh dictionary is created here, so calling this again would discard any earlier
            // entries.
            _glossaryWordDictionary = new Dictionary<string, GlossaryWordData>();
            // The provider's count is asked for again on every pass of the loop. A count of zero
            // leaves the glossary empty and GetNumberOfWords returns 0.
            for (var i = 0; i < _dataProvider.GetGlossaryWordCount(_dataset); i++)
            {
                var word = _dataProvider.GetGlossaryWord(_dataset, i);
                var definition = _dataProvider.GetGlossaryWordDefinition(_dataset, i);
                var partOfSpeech = _dataProvider.GetGlossaryWordPartOfSpeech(_dataset, i);

                // Dictionary.Add throws ArgumentException if the provider gives the same word
                // twice, which makes the constructor fail.
                _glossaryWordDictionary.Add(word, new GlossaryWordData { Definition = definition, PartOfSpeech = partOfSpeech });
            }
        }

        /// <summary>
        /// Equals the provider's page count at construction time, because one PageData is added for
        /// each page.
        /// </summary>
        public int GetNumberOfPages()
        {
            return _pages.Count;
        }

        /// <summary>
        /// Every page getter takes a 1-based number and rejects 0, negative numbers and numbers
        /// above the page count with IndexOutOfRangeException. For example, with 6 pages, page 3
        /// reads _pages[2] and page 7 throws.
        /// </summary>
        public Point GetPageIllustrationLocation(int pageNumber)
        {
            if (pageNumber <= 0 || pageNumber > _pages.Count)
                throw new IndexOutOfRangeException("Invalid page number");
            return _pages[pageNumber - 1].PageIllustrationLocation;
        }

        /// <summary>
        /// The range check runs before the dataset 9 check, so an invalid page number still throws
        /// for dataset 9.
        /// </summary>
        public string GetPageLeftSideText(int pageNumber)
        {
            if (pageNumber <= 0 || pageNumber > _pages.Count)
                throw new IndexOutOfRangeException("Invalid page number");
            if (_dataset == 9) //Never show text for chapter book
                return "";
            // For every dataset other than 9, this is the text cached from the provider, which may
            // itself be null if the provider returned null.
            return _pages[pageNumber - 1].PageLeftSideText;
        }

        /// <summary>
        /// The range check matches the other page getters. The stored Point is returned even for
        /// dataset 9, whose table holds only (0,0) entries.
        /// </summary>
        public Point GetPageLeftSideTextLocation(int pageNumber)
        {
            if (pageNumber <= 0 || pageNumber > _pages.Count)
                throw new IndexOutOfRangeException("Invalid page number");
            return _pages[pageNumber - 1].PageLeftSideLocation;
        }

        /// <summary>
        /// Follows the same order as the left-side getter: range check, then the dataset 9 empty
        /// string, then the cached text.
        /// </summary>
        public string GetPageRightSideText(int pageNumber)
        {
            if (pageNumber <= 0 || pageNumber > _pages.Count)
                throw new IndexOutOfRangeException("Invalid page number");
            if (_dataset == 9) //Never show text for chapter book
                return "";
            return _pages[pageNumber - 1].PageRightSideText;
        }


        /// <summary>
        /// Returns the Point cached from the "b" text key for this page.
        /// </summary>
        public Point GetPageRightSideTextLocation(int pageNumber)
        {
            if (pageNumber <= 0 || pageNumber > _pages.Count)
                throw new IndexOutOfRangeException("Invalid page number");
            return _pages[pageNumber - 1].PageRightSideLocation;
        }
        /// <summary>
        /// Returns the stored list itself, not a copy, so a caller's edits change what later calls
        /// return. The result is null when the provider had no clickable data for the page.
        /// </summary>
        public List<string> GetPageClickableWords(int pageNumber)
        {
            if (pageNumber <= 0 || pageNumber > _pages.Count)
                throw new IndexOutOfRangeException("Invalid page number");
            return _pages[pageNumber - 1].PageClickableWords;
        }

        /// <summary>
        /// Each word appears once even if several pages list it. A new list is built on each call.
        /// </summary>
        public List<string> GetClickableWords()
        {
            return _clickableWordToGlossaryWordDictionary.Keys.ToList();
        }

        /// <summary>
        /// Throws KeyNotFoundException for a word that no page listed.
        /// </summary>
        public string GetGlossaryWordFromClickableWord(string clickableWord)
        {
            return _clickableWordToGlossaryWordDictionary[clickableWord];
        }

        /// <summary>
        /// Walks pages 1 to the provider's page count. For each page it collects clickable words
        /// into a per-page list and the shared word map. It then stores the provider's two texts
        /// and three positions from this dataset's PointData table.
        /// </summary>
        private void BuildPageData()
        {
            // Both collections are created fresh here, so this method must run before any page or
            // clickable-word getter is used.
            _clickableWordToGlossaryWordDictionary = new Dictionary<string, string>();
            _pages = new List<PageData>();

            // Read once, unlike the glossary count. A result of zero or less skips the loop and
            // leaves no pages, so every page getter then throws.
            var numberOfPages = _dataProvider.GetPageCount(_dataset);

            // Created once for the whole loop. Its table must hold all three keys for every page
            // number up to numberOfPages, and the dataset must be 1 to 10 so that PointDictionary
            // is not null.
            var pointData = new PointData(_dataset);

            // i counts from 0, while the provider calls and the point keys use i + 1.
            for (var i = 0; i < numberOfPages; i++)
            {
                // Each element is read by the string keys "Word" and "GlossaryBoxWord". A null
                // result means the page gets a null word list instead of an empty one.
                var clickableWordDataArray = _dataProvider.GetPageClickableWordData(_dataset, i+1);
                var clickableWordList = new List<string>();
                if (clickableWordDataArray != null)
                {
                    foreach (var clickableWordData in clickableWordDataArray)
                    {
                        // The value is cast to string. The word is added to this page's list every
                        // time it appears, including repeats.
                        var word = (string) clickableWordData["Word"];
                        clickableWordList.Add(word);
                        // The ContainsKey check stops Add from throwing when a later page repeats
                        // a word. That later page's GlossaryBoxWord is then ignored, so the first
                        // page in order wins.
                        if (!_clickableWordToGlossaryWordDictionary.ContainsKey(word))
                        {
                            _clickableWordToGlossaryWordDictionary.Add(word, (string)clickableWordData["GlossaryBoxWord"]);
                        }
                    }
                }
                // For page n the keys are graphicLocation{n}, textPoint{n}a and textPoint{n}b;
                // page 3, for example, reads graphicLocation3, textPoint3a and textPoint3b. A key
                // missing from the table throws KeyNotFoundException and stops construction.
                var pageData = new PageData
                {
                    PageNumber = i + 1,
                    PageLeftSideText = _dataProvider.GetPageLeftSideText(_dataset, i + 1), 
                    PageLeftSideLocation = pointData.PointDictionary["textPoint" + (i+1) + "a"],
                    PageRightSideText = _dataProvider.GetPageRightSideText(_dataset, i + 1), 
                    PageRightSideLocation = pointData.PointDictionary["textPoint" + (i+1) + "b"],
                    PageIllustrationLocation = pointData.PointDictionary["graphicLocation" + (i+1)],
                    PageClickableWords = ((clickableWordDataArray == null) ? null : clickableWordList)
                };
                // Appended in loop order, which keeps index i equal to page i + 1, as the getters'
                // pageNumber - 1 indexing requires.
                _pages.Add(pageData);
            }
        }

        /// <summary>
        /// The quiz getters, from here to GetSolutionDistractor2, each return one correct text or
        /// one of two distractors for setting, character, problem or solution. Each value is
        /// fetched from the provider on every call.
        /// </summary>
        public string GetSettingCorrectText()
        {
            return _dataProvider.GetSettingCorrectText(_dataset);
        }

        /// <summary>
        /// First of the two setting distractors, fetched from the provider on each call.
        /// </summary>
        public string GetSettingDistractor1()
        {
            return _dataProvider.GetSettingDistractor1(_dataset);
        }

        /// <summary>
        /// Second setting distractor, fetched the same way as the first.
        /// </summary>
        public string GetSettingDistractor2()
        {
            return _dataProvider.GetSettingDistractor2(_dataset);
        }

        /// <summary>
        /// Character quiz texts follow the same pattern as the setting ones: one correct text and
        /// two distractors.
        /// </summary>
        public string GetCharacterCorrectText()
        {
            return _dataProvider.GetCharacterCorrectText(_dataset);
        }

        public string GetCharacterDistractor1()
        {
            return _dataProvider.GetCharacterDistractor1(_dataset);
        }

        public string GetCharacterDistractor2()
        {
            return _dataProvider.GetCharacterDistractor2(_dataset);
        }

        /// <summary>
        /// Problem quiz texts: a correct text plus two distractors, each a direct provider call.
        /// </summary>
        public string GetProblemCorrectText()
        {
            return _dataProvider.GetProblemCorrectText(_dataset);
        }

        public string GetProblemDistractor1()
        {
            return _dataProvider.GetProblemDistractor1(_dataset);
        }

        public string GetProblemDistractor2()
        {
            return _dataProvider.GetProblemDistractor2(_dataset);
        }
        /// <summary>
        /// Solution quiz texts: a correct text plus two distractors, again uncached.
        /// </summary>
        public string GetSolutionCorrectText()
        {
            return _dataProvider.GetSolutionCorrectText(_dataset);
        }

        public string GetSolutionDistractor1()
        {
            return _dataProvider.GetSolutionDistractor1(_dataset);
        }

        public string GetSolutionDistractor2()
        {
            return _dataProvider.GetSolutionDistractor2(_dataset);
        }

        /// <summary>
        /// These four story-map getters differ from the completed story-map getters only in which
        /// provider methods they call. Neither group caches its results.
        /// </summary>
        public string GetStoryMapSetting()
        {
            return _dataProvider.GetStoryMapSetting(_dataset);
        }

        public string GetStoryMapCharacter()
        {
            return _dataProvider.GetStoryMapCharacter(_dataset);
        }

        public string GetStoryMapProblem()
        {
            return _dataProvider.GetStoryMapProblem(_dataset);
        }

        public string GetStoryMapSolution()
        {
            return _dataProvider.GetStoryMapSolution(_dataset);
        }


        /// <summary>
        /// A hard-coded table of Points for each dataset, keyed by page-numbered strings. Dataset
        /// numbers 1 through 10 each get their own table. Any other number matches no case and
        /// leaves PointDictionary null.
        /// </summary>
        private class PointData
        {
            /// <summary>
            /// The setter is private and is assigned only in InitializePointDictionary. Each
            /// assignment creates a new dictionary.
            /// </summary>
            public Dictionary<string, Point> PointDictionary { get; private set; }
            /// <summary>
            /// Copy of the owning instance's dataset number, used only to choose a switch case.
            /// </summary>
            private readonly int _dataset;

            /// <summary>
            /// Fills the table right away, so BuildPageData can read it as soon as the constructor
            /// returns.
            /// </summary>
            public PointData(int dataset)
            {
                _dataset = dataset;

                InitializePointDictionary();
            }

            private void InitializePointDictionary()
            {
                // Each case builds a dictionary of graphicLocation and textPoint keys. The most
                // pages a dataset can load is the highest page number for which all three keys
                // exist.
                switch (_dataset)
                {
                    // Graphic keys run to 6 but text keys stop at 5, so this table can build at
                    // most five pages.
                    case 1:
                        PointDictionary = new Dictionary<string, Point>
                                              {
                                                  {"graphicLocation1", new Point(124,  70)},
                                                  {"graphicLocation2", new Point( 55,  70)},
                                                  {"graphicLocation3", new Point(435,  70)},
                                                  {"graphicLocation4", new Point( 55,  70)},
                                                  {"graphicLocation5", new Point(162,  70)},
                                                  {"graphicLocation6", new Point(162,  70)},
                                                  {"textPoint1a", new Point(  55, 264)},
                                                  {"textPoint1b", new Point(   0,   0)},
                                                  {"textPoint2a", new Point(  55, 335)},
                                                  {"textPoint2b", new Point( 435, 335)},
                                                  {"textPoint3a", new Point(  55, 100)},
                                                  {"textPoint3b", new Point(   0,   0)},
                                                  {"textPoint4a", new Point(  55, 290)},
                                                  {"textPoint4b", new Point( 435, 355)},
                                                  {"textPoint5a", new Point(  55, 250)},
                                                  {"textPoint5b", new Point(   0,   0)}
                                              };
                        break;
                    // Graphic and text keys both run to 6, so up to six pages can be built.
                    case 2:
                        PointDictionary = new Dictionary<string, Point>
                                              {
                                                  {"graphicLocation1", new Point(441,  76)},
                                                  {"graphicLocation2", new Point(441, 111)},
                                                  {"graphicLocation3", new Point(441, 158)},
                                                  {"graphicLocation4", new Point(441,  76)},
                                                  {"graphicLocation5", new Point(441, 118)},
                                                  {"graphicLocation6", new Point(446, 128)},
                                                  {"textPoint1a", new Point( 55, 100)},
                                                  {"textPoint1b", new Point(  0,   0)},
                                                  {"textPoint2a", new Point( 55, 100)},
                                                  {"textPoint2b", new Point(435, 335)},
                                                  {"textPoint3a", new Point( 55, 100)},
                                                  {"textPoint3b", new Point(  0,   0)},
                                                  {"textPoint4a", new Point( 55, 100)},
                                                  {"textPoint4b", new Point(435, 355)},
                                                  {"textPoint5a", new Point( 55, 100)},
                                                  {"textPoint5b", new Point(  0,   0)},
                                                  {"textPoint6a", new Point( 55, 100)},
                                                  {"textPoint6b", new Point(  0,   0)}
                                              };
                        break;
                    // All nine graphic keys share one Point, and the keys cover nine pages.
                    case 3:
                        PointDictionary = new Dictionary<string, Point>
                                              {
                                                  {"graphicLocation1", new Point(440,  75)},
                                                  {"graphicLocation2", new Point(440,  75)},
                                                  {"graphicLocation3", new Point(440,  75)},
                                                  {"graphicLocation4", new Point(440,  75)},
                                                  {"graphicLocation5", new Point(440,  75)},
                                                  {"graphicLocation6", new Point(440,  75)},
                                                  {"graphicLocation7", new Point(440,  75)},
                                                  {"graphicLocation8", new Point(440,  75)},
                                                  {"graphicLocation9", new Point(440,  75)},
                                                  {"textPoint1a", new Point( 55, 100)},
                                                  {"textPoint1b", new Point(  0,   0)},
                                                  {"textPoint2a", new Point( 55, 100)},
                                                  {"textPoint2b", new Point(435, 335)},
                                                  {"textPoint3a", new Point( 55, 100)},
                                                  {"textPoint3b", new Point(  0,   0)},
                                                  {"textPoint4a", new Point( 55, 100)},
                                                  {"textPoint4b", new Point(435, 355)},
                                                  {"textPoint5a", new Point( 55, 100)},
                                                  {"textPoint5b", new Point(  0,   0)},
                                                  {"textPoint6a", new Point( 55, 100)},
                                                  {"textPoint6b", new Point(  0,   0)},
                                                  {"textPoint7a", new Point( 55, 100)},
                                                  {"textPoint7b", new Point(  0,   0)},
                                                  {"textPoint8a", new Point( 55, 100)},
                                                  {"textPoint8b", new Point(  0,   0)},
                                                  {"textPoint9a", new Point( 55, 100)},
                                                  {"textPoint9b", new Point(  0,   0)}
                                              };
                        break;
                    // Keys run to 7 for both kinds, so up to seven pages. Unlike most tables, the
                    // graphic positions vary from page to page here.
                    case 4:
                        PointDictionary = new Dictionary<string, Point>
                                              {
                                                  {"graphicLocation1", new Point(  55,  67)},
                                                  {"graphicLocation2", new Point(   0,   0)},
                                                  {"graphicLocation3", new Point(  55, 150)},
                                                  {"graphicLocation4", new Point( 440,  75)},
                                                  {"graphicLocation5", new Point( 440, 100)},
                                                  {"graphicLocation6", new Point(   0,   0)},
                                                  {"graphicLocation7", new Point( 489,  71)},
                                                  {"textPoint1a", new Point(  55, 315)},
                                                  {"textPoint1b", new Point(   0,   0)},
                                                  {"textPoint2a", new Point(  55,  60)},
                                                  {"textPoint2b", new Point( 435,  60)},
                                                  {"textPoint3a", new Point(   0,   0)},
                                                  {"textPoint3b", new Point( 435, 150)},
                                                  {"textPoint4a", new Point(  55,  60)},
                                                  {"textPoint4b", new Point(   0,   0)},
                                                  {"textPoint5a", new Point(  55, 150)},
                                                  {"textPoint5b", new Point(   0,   0)},
                                                  {"textPoint6a", new Point(  55, 130)},
                                                  {"textPoint6b", new Point( 435, 130)},
                                                  {"textPoint7a", new Point(  55, 130)},
                                                  {"textPoint7b", new Point(   0,   0)}
                                              };
                        break;
                    // Keys cover eight pages, with every graphic at the same Point and every "b"
                    // text key at (0,0).
                    case 5:
                        PointDictionary = new Dictionary<string, Point>
                                              {
                                                  {"graphicLocation1", new Point(440,  75)},
                                                  {"graphicLocation2", new Point(440,  75)},
                                                  {"graphicLocation3", new Point(440,  75)},
                                                  {"graphicLocation4", new Point(440,  75)},
                                                  {"graphicLocation5", new Point(440,  75)},
                                                  {"graphicLocation6", new Point(440,  75)},
                                                  {"graphicLocation7", new Point(440,  75)},
                                                  {"graphicLocation8", new Point(440,  75)},
                                                  {"textPoint1a", new Point( 55, 100)},
                                                  {"textPoint1b", new Point(  0,   0)},
                                                  {"textPoint2a", new Point( 55, 100)},
                                                  {"textPoint2b", new Point(  0,   0)},
                                                  {"textPoint3a", new Point( 55, 100)},
                                                  {"textPoint3b", new Point(  0,   0)},
                                                  {"textPoint4a", new Point( 55, 100)},
                                                  {"textPoint4b", new Point(  0,   0)},
                                                  {"textPoint5a", new Point( 55, 100)},
                                                  {"textPoint5b", new Point(  0,   0)},
                                                  {"textPoint6a", new Point( 55, 100)},
                                                  {"textPoint6b", new Point(  0,   0)},
                                                  {"textPoint7a", new Point( 55, 100)},
                                                  {"textPoint7b", new Point(  0,   0)},
                                                  {"textPoint8a", new Point( 55, 100)},
                                                  {"textPoint8b", new Point(  0,   0)}
                                              };
                        break;
                    // Keys cover seven pages. Only pages 2 and 4 have a "b" text Point other than
                    // (0,0).
                    case 6:
                        PointDictionary = new Dictionary<string, Point>
                                              {
                                                  {"graphicLocation1", new Point(440,  75)},
                                                  {"graphicLocation2", new Point(440,  75)},
                                                  {"graphicLocation3", new Point(440,  75)},
                                                  {"graphicLocation4", new Point(440,  75)},
                                                  {"graphicLocation5", new Point(440,  75)},
                                                  {"graphicLocation6", new Point(440,  75)},
                                                  {"graphicLocation7", new Point(440,  75)},
                                                  {"textPoint1a", new Point( 55, 100)},
                                                  {"textPoint1b", new Point(  0,   0)},
                                                  {"textPoint2a", new Point( 55, 100)},
                                                  {"textPoint2b", new Point( 435, 335)},
                                                  {"textPoint3a", new Point( 55, 100)},
                                                  {"textPoint3b", new Point(  0,   0)},
                                                  {"textPoint4a", new Point( 55, 100)},
                                                  {"textPoint4b", new Point( 435, 355)},
                                                  {"textPoint5a", new Point( 55, 100)},
                                                  {"textPoint5b", new Point(  0,   0)},
                                                  {"textPoint6a", new Point( 55, 100)},
                                                  {"textPoint6b", new Point(  0,   0)},
                                                  {"textPoint7a", new Point( 55, 100)},
                                                  {"textPoint7b", new Point(  0,   0)}
                                              };
                        break;
                    // Keys cover six pages. Here page 2's "a" text key is (0,0) while its "b" key
                    // is set.
                    case 7:
                        PointDictionary = new Dictionary<string, Point>
                                              {
                                                  {"graphicLocation1", new Point(440,  55)},
                                                  {"graphicLocation2", new Point( 50,  75)},
                                                  {"graphicLocation3", new Point(440,  75)},
                                                  {"graphicLocation4", new Point(440, 135)},
                                                  {"graphicLocation5", new Point( 55, 260)},
                                                  {"graphicLocation6", new Point(440,  75)},
                                                  {"textPoint1a", new Point( 55,  75)},
                                                  {"textPoint1b", new Point(435, 305)},
                                                  {"textPoint2a", new Point(  0,   0)},
                                                  {"textPoint2b", new Point(435,  75)},
                                                  {"textPoint3a", new Point( 55,  75)},
                                                  {"textPoint3b", new Point(  0,   0)},
                                                  {"textPoint4a", new Point( 55, 170)},
                                                  {"textPoint4b", new Point(  0,   0)},
                                                  {"textPoint5a", new Point( 55,  75)},
                                                  {"textPoint5b", new Point(435, 430)},
                                                  {"textPoint6a", new Point( 55,  75)},
                                                  {"textPoint6b", new Point(435, 460)}
                                              };
                        break;
                    // Keys cover nine pages, with all graphic Points equal and every "b" text key
                    // at (0,0).
                    case 8:
                        PointDictionary = new Dictionary<string, Point>
                                              {
                                                  {"graphicLocation1", new Point(440,  75)},
                                                  {"graphicLocation2", new Point(440,  75)},
                                                  {"graphicLocation3", new Point(440,  75)},
                                                  {"graphicLocation4", new Point(440,  75)},
                                                  {"graphicLocation5", new Point(440,  75)},
                                                  {"graphicLocation6", new Point(440,  75)},
                                                  {"graphicLocation7", new Point(440,  75)},
                                                  {"graphicLocation8", new Point(440,  75)},
                                                  {"graphicLocation9", new Point(440,  75)},
                                                  { "textPoint1a", new Point(55, 100)}, 
                                                  { "textPoint1b", new Point(0,   0)}, 
                                                  { "textPoint2a", new Point(55, 100)}, 
                                                  { "textPoint2b", new Point(0,   0)}, 
                                                  { "textPoint3a", new Point(55, 100)}, 
                                                  { "textPoint3b", new Point(0,   0)}, 
                                                  { "textPoint4a", new Point(55, 100)}, 
                                                  { "textPoint4b", new Point(0,   0)}, 
                                                  { "textPoint5a", new Point(55, 100)}, 
                                                  { "textPoint5b", new Point(0,   0)}, 
                                                  { "textPoint6a", new Point(55, 100)}, 
                                                  { "textPoint6b", new Point(0,   0)}, 
                                                  { "textPoint7a", new Point(55, 100)}, 
                                                  { "textPoint7b", new Point(0,   0)}, 
                                                  { "textPoint8a", new Point(55, 100)}, 
                                                  { "textPoint8b", new Point(0,   0)}, 
                                                  { "textPoint9a", new Point(55, 100)}, 
                                                  { "textPoint9b", new Point(0,   0)}
                                              };
                        break;
                    // Every entry is (0,0). The keys cover nine pages, so BuildPageData succeeds
                    // for up to nine pages of this dataset.
                    case 9: //Chapter Book -- Not used, but must exist for PointData class.
                        PointDictionary = new Dictionary<string, Point>
                                              {
                                                  { "graphicLocation1", new Point(0,0)},	
                                                  { "graphicLocation2", new Point(0,0)},	
                                                  { "graphicLocation3", new Point(0,0)},	
                                                  { "graphicLocation4", new Point(0,0)},	
                                                  { "graphicLocation5", new Point(0,0)},	
                                                  { "graphicLocation6", new Point(0,0)},	
                                                  { "graphicLocation7", new Point(0,0)},	
                                                  { "graphicLocation8", new Point(0,0)},	
                                                  { "graphicLocation9", new Point(0,0)},	
                                                  { "textPoint1a", new Point(0,0)}, 
                                                  { "textPoint1b", new Point(0,0)}, 
                                                  { "textPoint2a", new Point(0,0)}, 
                                                  { "textPoint2b", new Point(0,0)}, 
                                                  { "textPoint3a", new Point(0,0)}, 
                                                  { "textPoint3b", new Point(0,0)}, 
                                                  { "textPoint4a", new Point(0,0)}, 
                                                  { "textPoint4b", new Point(0,0)}, 
                                                  { "textPoint5a", new Point(0,0)}, 
                                                  { "textPoint5b", new Point(0,0)}, 
                                                  { "textPoint6a", new Point(0,0)}, 
                                                  { "textPoint6b", new Point(0,0)}, 
                                                  { "textPoint7a", new Point(0,0)}, 
                                                  { "textPoint7b", new Point(0,0)}, 
                                                  { "textPoint8a", new Point(0,0)}, 
                                                  { "textPoint8b", new Point(0,0)}, 
                                                  { "textPoint9a", new Point(0,0)}, 
                                                  { "textPoint9b", new Point(0,0)}
                                              };
                        break;
                    // Keys cover nine pages. Every "a" text Point is (55, 55) except page 9's,
                    // which has y = 30.
                    case 10:
                        PointDictionary = new Dictionary<string, Point>
                                              {
                                                  { "graphicLocation1", new Point(440, 60)},	
                                                  { "graphicLocation2", new Point(440, 60)},	
                                                  { "graphicLocation3", new Point(440, 60)},	
                                                  { "graphicLocation4", new Point(440, 60)},	
                                                  { "graphicLocation5", new Point(440, 60)},	
                                                  { "graphicLocation6", new Point(440, 60)},	
                                                  { "graphicLocation7", new Point(440, 60)},	
                                                  { "graphicLocation8", new Point(440, 60)},	
                                                  { "graphicLocation9", new Point(440, 60)},	
                                                  { "textPoint1a", new Point(55, 55)}, 
                                                  { "textPoint1b", new Point(0,0)}, 
                                                  { "textPoint2a", new Point(55, 55)}, 
                                                  { "textPoint2b", new Point(0,0)}, 
                                                  { "textPoint3a", new Point(55, 55)}, 
                                                  { "textPoint3b", new Point(0,0)}, 
                                                  { "textPoint4a", new Point(55, 55)}, 
                                                  { "textPoint4b", new Point(0,0)}, 
                                                  { "textPoint5a", new Point(55, 55)}, 
                                                  { "textPoint5b", new Point(0,0)}, 
                                                  { "textPoint6a", new Point(55, 55)}, 
                                                  { "textPoint6b", new Point(0,0)}, 
                                                  { "textPoint7a", new Point(55, 55)}, 
                                                  { "textPoint7b", new Point(0,0)}, 
                                                  { "textPoint8a", new Point(55, 55)}, 
                                                  { "textPoint8b", new Point(0,0)}, 
                                                  { "textPoint9a", new Point(55, 30)}, //last text point lower 
                                                  { "textPoint9b", new Point(0,0)}
                                              };
                        break;

                }
            }
        }
    }
}
