using System;
using System.Linq;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;

namespace Imagine.Activities.ListenToAStory
{
    public static partial class ListenToAStoryDataBook
    {
        private static readonly Dictionary<int, Dictionary<int, String>>
            BookAndPagesData;

        /// <summary>
        /// this returns the number of "phrases" (for lack of better term) that represents the contextual data placed into
        /// the "text" that is inserted into the item from the activity data options (setting the contextual 
        /// value)
        /// </summary>
        /// <param name="bookNum"></param>
        /// <param name="ltasData"></param>
        /// <returns></returns>
        public static List<string> GetPhrases(int bookNum, ListenToAStoryData ltasData = null)
        {
            // Books 1 to 26 have fixed phrase pairs; every other number, including 0 and
            // negatives, is handled by the dynamic branch.
            switch (bookNum)
            {
                case 1:
                    return new List<string> { "Goodbye", "Hello" };
                case 2:
                    return new List<string> { "She walks into", "No, no Baby Sue" };
                case 3:
                    return new List<string> { "I put in", "I take out" };
                case 4:
                    return new List<string> { "The pesky mosquito", "He flew" };
                case 5:
                    return new List<string> { "Can you", "Try it" };
                case 6:
                    return new List<string> { "I get", "I share" };
                case 7:
                    return new List<string> { "I see", "They" };
                case 8:
                    return new List<string> { "I like", "Do you like" };
                case 9:
                    return new List<string> { "New baby", "Sometimes I feel" };
                case 10:
                    return new List<string> { "What if", "Had" };
                case 11:
                    return new List<string> { "He flies", "Breathes" };
                case 12:
                    return new List<string> { "It pulls", "We chase" };
                case 13:
                    return new List<string> { "Where is Tiny?", "There you are" };
                case 14:
                    return new List<string> { "We bring out", "Do I see" };
                case 15:
                    return new List<string> { "First, then, now", "Each piece" };
                case 16:
                    return new List<string> { "emergency", "took off" };
                case 17:
                    return new List<string> { "put out fires", "spread too thin" };
                case 18:
                    return new List<string> { "explain", "cool" };
                case 19:
                    return new List<string> { "attack", "over and over" };
                case 20:
                    return new List<string> { "tradition", "have a field day" };
                case 21:
                    return new List<string> { "cycle", "green thumb" };
                case 22:
                    return new List<string> { "connected", "signal" };
                case 23:
                    return new List<string> { "answered", "a real pain" };
                case 24:
                    return new List<string> { "mystery", "molecules" };
                case 25:
                    return new List<string> { "focuses", "image" };
                case 26:
                    return new List<string> { "hint", "saliva" };
                default:
                    // this is where a book can be made up of xml
                    if (ltasData == null) return new List<string> { "unknown", "unknown" };
                    // Each phrase falls back to "unknown" on its own, so a dynamic book with only
                    // Phrase1 set still returns two entries. The list always has exactly two
                    // items.
                    return new List<string> { ltasData.Phrase1 ?? "unknown", ltasData.Phrase2 ?? "unknown" };
            }
        }

        /// <summary>
        /// this gets the page text properties
        /// </summary>
        /// <param name="bookNumber"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public static string GetPageTextProperties(int bookNumber, int page, ListenToAStoryData ltasData = null)
        {
            // Books 1 to 26 come from the built-in page table; a missing book or page key there
            // throws KeyNotFoundException rather than falling through. Any number of 27 or more,
            // and 0 or below when the table is null, goes to the dynamic data path.
            if (bookNumber < 27 && BookAndPagesData != null)
            {
                // The page key is used as given, so the built-in table is expected to be keyed by
                // 1-based page numbers, matching the page - 1 indexing used for dynamic books.
                return BookAndPagesData[bookNumber][page];
            }
            // Without dynamic data a book outside the built-in set gets an empty string, not null,
            // so callers can test with String.IsNullOrEmpty.
            if(null == ltasData) return String.Empty;
            return CreatePageTextPropertiesFromLUTData(bookNumber, page, ltasData);
        }
        public static List<Point> GetCoverItemLocs(int bookNumber, ListenToAStoryData ltasData = null)
        {
            // Each list holds title, author and illustrator positions in that order, matching the
            // dynamic branch below.
            switch (bookNumber)
            {
                case 1:
                    return new List<Point>
                    {
                        new Point(146, 1),
                        new Point(20, 423),
                        new Point(577, 423)
                    };
                case 2:
                    return new List<Point>
                    {
                        new Point(32, 80),
                        new Point(101, 291),
                        new Point(99, 395)
                    };
                case 3:
                    return new List<Point>
                    {
                        new Point(60, 14),
                        new Point(242, 531),
                        new Point(181, 561)
                    };
                case 4:
                    return new List<Point>
                    {
                        new Point(24, 17),
                        new Point(21, 558),
                        new Point(251, 558)
                    };
                case 5:
                    return new List<Point>
                    {
                        new Point(68, 34),
                        new Point(102, 191),
                        new Point(82, 222)
                    };
                case 6:
                    return new List<Point>
                    {
                        new Point(300, 0),
                        new Point(469, 159),
                        new Point(471, 194)
                    };
                case 7:
                    return new List<Point>
                    {
                        new Point(128, 3),
                        new Point(131, 538),
                        new Point(429, 538)
                    };
                case 8:
                    return new List<Point>
                    {
                        new Point(182, 448),
                        new Point(277, 518),
                        new Point(197, 550)
                    };
                case 9:
                    return new List<Point>
                    {
                        new Point(27, 2),
                        new Point(475, 35),
                        new Point(477, 71)
                    };
                case 10:
                    return new List<Point>
                    {
                        new Point(54, 254),
                        new Point(65, 361),
                        new Point(67, 396)
                    };
                case 11:
                    return new List<Point>
                    {
                        new Point(37, 333),
                        new Point(145, 518),
                        new Point(336, 552)
                    };
                case 12:
                    return new List<Point>
                    {
                        new Point(332, 198),
                        new Point(386, 335),
                        new Point(408, 405)
                    };
                case 13:
                    return new List<Point>
                    {
                        new Point(481, 095),
                        new Point(457, 261),
                        new Point(449, 301)
                    };
                case 14:
                    return new List<Point>
                    {
                        new Point(86, 325),
                        new Point(100, 527),
                        new Point(373, 544)
                    };
                case 15:
                    return new List<Point>
                    {
                        new Point(115, 40),
                        new Point(226, 506),
                        new Point(253, 535)
                    };
                case 16:
                    return new List<Point>
                    {
                        new Point(42, 112),
                        new Point(109, 412),
                        new Point(119, 461)
                    };
                case 17:
                    return new List<Point>
                    {
                        new Point(143, 16),
                        new Point(75, 532),
                        new Point(409, 532)
                    };
                case 18:
                    return new List<Point>
                    {
                        new Point(79, 9),
                        new Point(89, 545),
                        new Point(421, 547)
                    };
                case 19:
                    return new List<Point>
                    {
                        new Point(56, 46),
                        new Point(50, 550),
                        new Point(389, 550)
                    };
                case 20:
                    return new List<Point>
                    {
                        new Point(55, 6),
                        new Point(28, 561),
                        new Point(454, 561)
                    };
                // Book 21 uses (0, 0) for its third position where the other books give a
                // coordinate.
                case 21:
                    return new List<Point>
                    {
                        new Point(212, 440),
                        new Point(291, 535),
                        new Point(0, 0)
                    };
                // Books 22 to 26 share the same author and illustrator positions and differ only
                // in the title X offset.
                case 22:
                    return new List<Point>
                    {
                        new Point(115, 4),
                        new Point(1, 361),
                        new Point(592, 334)
                    };
                case 23:
                    return new List<Point>
                    {
                        new Point(166, 4),
                        new Point(1, 361),
                        new Point(592, 334)
                    };
                case 24:
                    return new List<Point>
                    {
                        new Point(176, 4),
                        new Point(1, 361),
                        new Point(592, 334)
                    };
                case 25:
                    return new List<Point>
                    {
                        new Point(178, 4),
                        new Point(1, 361),
                        new Point(592, 334)
                    };
                case 26:
                    return new List<Point>
                    {
                        new Point(178, 4),
                        new Point(1, 361),
                        new Point(592, 334)
                    };
                default:
                    // Reads through TitlePage without a null check, so dynamic data must carry a
                    // title page when it is supplied.
                    if(null != ltasData) return new List<Point>
                    {
                        ltasData.TitlePage.TitleLocation
                        ,
                        ltasData.TitlePage.AuthorLocation
                        ,
                        ltasData.TitlePage.IllustratorLocation
                    };
                    // Returns null, not an empty list, for an unknown book with no dynamic data;
                    // callers must check before indexing.
                    return null;
            }
        }
        /// <summary>
        /// determines the index of the last page of the story
        /// </summary>
        /// <param name="bookNumber"></param>
        /// <param name="ltasData"> </param>
        /// <returns></returns>
        public static int DetermineEndPageIndex(int bookNumber, ListenToAStoryData ltasData=null)
        {
            // Built-in books report the number of pages in their table, so a book with pages 1..12
            // returns 12, which is also the last 1-based page number.
            if (bookNumber < 27)
            {
                // Unlike GetPageTextProperties this does not check BookAndPagesData for null, so
                // it throws if the table was never filled.
                return BookAndPagesData[bookNumber].Values.Count;
            }
            // Dynamic books report their page count the same way; the two sources must stay
            // consistent for paging to stop on the final page.
            if(null != ltasData) return ltasData.Pages.Count;
            // -1 signals an unknown book with no dynamic data; callers must treat it as "no pages"
            // instead of as an index.
            return -1;
        }

        /// <summary>
        /// retrieves the text box for a particular page -- this is used to edit that text with a new
        /// selectable option for an activity
        /// </summary>
        /// <param name="booknum"></param>
        /// <param name="pagenum"></param>
        /// <returns></returns>
        public static string GetPageTextDropBox(int booknum, int pagenum)
        {
            // Only books 16, 19 and 20 have editable text boxes; every other book and page yields
            // null. The pages listed here must match those in GetPageTextDropBoxLocation.
            switch (booknum)
            {
                case 16:
                    switch (pagenum)
                    {
                        case 1:
                            return "page1_box";
                        case 2:
                            return "page2_box";
                        case 3:
                            return "page3_box";
                        case 4:
                            return "page4_box";
                        case 5:
                            return "page5_box";
                        case 6:
                            return "page6_box";
                        case 7:
                            return "page7_box";
                        case 8:
                            return "page8_box";
                        case 9:
                            return "page9_box";
                        case 10:
                            return "page10_box";
                        default:
                            return null;
                    }
                case 19:
                    switch (pagenum)
                    {
                        case 3:
                            return "page3_box";
                        default:
                            return null;
                    }
                case 20:
                    switch (pagenum)
                    {
                        case 8:
                            return "page8_box";
                        default:
                            return null;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Retrieves the language usage text location for a particular page - used to add new options for 
        /// an activity
        /// </summary>
        /// <param name="booknum"></param>
        /// <param name="pagenum"></param>
        /// <returns></returns>
        public static Point GetPageTextDropBoxLocation(int booknum, int pagenum)
        {
            // Pages without an entry break out of the inner switch and fall through to
            // Point.Origin, so (0, 0) means there is no drop box location.
            switch (booknum)
            {
                case 16:
                    switch (pagenum)
                    {
                        case 1:
                            return new Point(49.9, 452.55);
                        case 2:
                            return new Point(79, 482.8);
                        case 3:
                            return new Point(67, 466.6);
                        case 4:
                            return new Point(83, 24.2);
                        case 5:
                            return new Point(83, 474.8);
                        case 6:
                            return new Point(83, 481.15);
                        case 7:
                            return new Point(55, 464.15);
                        case 8:
                            return new Point(121.3, 51.9);
                        case 9:
                            return new Point(53, 36.2);
                        case 10:
                            return new Point(98, 43.2);
                    }
                    break;
                case 19:
                    switch (pagenum)
                    {
                        case 3:
                            return new Point(43.9, 31.55);
                    }
                    break;
                case 20:
                    switch (pagenum)
                    {
                        case 8:
                            return new Point(56, 478);
                    }
                    break;
            }
            return Point.Origin;
        }


        #region Dataset checks
        /// <summary>
        /// determines if the dataset refers to a book to which comprehension applies
        /// </summary>
        /// <param name="bookNum"></param>
        /// <returns></returns>
        public static bool IsComprehensionDataSet(int bookNum)
        {
            // Books 11 to 15 are the only ones excluded, so comprehension covers 1 to 10, 16 and
            // up, and also dynamic book numbers.
            return bookNum < 11 || bookNum > 15;
        }
        /// <summary>
        /// determines if the dataset refers to a book to which animation has been applied
        /// </summary>
        /// <param name="bookNum"></param>
        /// <returns></returns>
        public static bool IsAnimationDataSet(int bookNum)
        {
            // Animation applies only to books 22 through 26 inclusive.
            return bookNum >= 22 && bookNum <= 26;
        }
        /// <summary>
        /// determines if the dataset refers to a book to which printout applies
        /// </summary>
        /// <param name="bookNum"></param>
        /// <returns></returns>
        public static bool IsPrintoutDataSet(int bookNum)
        {
            // Printout is defined as the exact complement of comprehension, so it applies only to
            // books 11 to 15. Changing either range changes both.
            return !IsComprehensionDataSet(bookNum);
        }
        #endregion


        #region Data Initializers
        /// <summary>
        /// creates the page text properties from the dynamic book data POCO
        /// </summary>
        /// <param name="bookNumber"></param>
        /// <param name="page"></param>
        /// <param name="ltasData"></param>
        /// <returns></returns>
        public static string CreatePageTextPropertiesFromLUTData(int bookNumber, int page, ListenToAStoryData ltasData=null)
        {
            // Page numbers are 1-based; every Pages lookup below subtracts one, so page must be
            // between 1 and Pages.Count or the indexer throws.
            if (null == ltasData) return String.Empty;
            
            // Header
            String header = null;
            // Dynamic pages always produce a single box holding a single line.
            const int textNum = 1;

            // The child elements are concatenated in a fixed order: location, width, colours, font
            // size, then lines. Keep that order if the parser expects it.
            String text = CreateBoxesString(textNum
                ,
                CreateLocationString(ltasData.Pages[page - 1].TextLocation) +
                CreateWidthString(ltasData.Pages[page - 1].TextWidth) +
                CreateTextColorString(ltasData.Pages[page - 1].TextColor) +
                CreateTextHighlightColorString(ltasData.Pages[page - 1].TextHighlightColor) +
                CreateFontSizeString(ltasData.Pages[page - 1].TextSize) +
                CreateLinesString(1, CreateTextString(ltasData.Pages[page - 1].Text)));

            // header is never assigned, so concatenating it adds nothing. CreateRolloverStrings
            // may return null, which concatenation also treats as empty.
            String textProperties = CreatePageString(page, header + text + CreateRolloverStrings(page, ltasData));
            return textProperties;

        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string CreateGraphicNameString(string text)
        {
            return String.Format("<graphicname>{0}</graphicname>",
                text);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string CreateGraphicHighlightNameString(string text)
        {
            // A null name yields null, so the element is simply left out of the rollover markup.
            if (null == text) return null;
            return String.Format("<graphicHighlightName>{0}</graphicHighlightName>",
                text);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        private static string CreateGraphicHighlightLocationString(Point? location)
        {
            // The element is omitted when there is no highlight location, such as when a hotspot
            // has no highlight graphic.
            if (location == null) return null;
            // Formats as "X, Y", so (43.9, 31.55) becomes "43.9, 31.55". This uses the current
            // culture, so a comma decimal separator would make the output ambiguous.
            String pos = String.Format("{0}, {1}", location.Value.X, location.Value.Y);
            return String.Format("<graphicHighlightLocation>{0}</graphicHighlightLocation>",
                pos);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string CreateAudioNameString(string text)
        {
            return String.Format("<audioname>{0}</audioname>",
                text);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="rolloverNumber"></param>
        /// <param name="location"></param>
        /// <param name="graphicName"></param>
        /// <param name="graphicHighlightName"></param>
        /// <param name="highlightLocation"></param>
        /// <param name="audioName"></param>
        /// <returns></returns>
        private static String CreateRolloverString(int rolloverNumber, 
            Point location, 
            string graphicName, 
            string graphicHighlightName,
            Point? highlightLocation, 
            string audioName)
        {
            // The optional highlight elements format to empty when their helpers return null, so
            // the rollover then holds only location, graphic name and audio name.
            return String.Format(@"<rollover number=""{0}"">{1}{2}{3}{4}{5}</rollover>",
                rolloverNumber,
                CreateLocationString(location),
                CreateGraphicNameString(graphicName),
                CreateGraphicHighlightNameString(graphicHighlightName),
                CreateGraphicHighlightLocationString(highlightLocation),
                CreateAudioNameString(audioName)
                );
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="page"> </param>
        /// <param name="ltasData"></param>
        /// <returns></returns>
        private static String CreateRolloverStrings(int page, ListenToAStoryData ltasData)
        {
            // A page with no hotspots gets no rollovers element at all, rather than an empty one.
            if(0 == ltasData.Pages[page-1].Hotspots.Values.Count) return null;
            var rolloverString = string.Empty;

            foreach (var rollover in ltasData.Pages[page-1].Hotspots.Values)
            {
                // Highlight graphic names follow the pattern Page{page}HotSpot{number}Highlight,
                // so page 3 hotspot 2 gives "Page3HotSpot2Highlight".
                var graphicHighlightName = rollover.HasHighlightGraphic
                    ?
                    String.Format("Page{0}HotSpot{1}Highlight", page, rollover.Number)
                    :
                    null
                    ;
                // Rollover number, graphic names and audio all come from the hotspot number, so
                // hotspot numbers should be unique within a page.
                rolloverString +=
                    CreateRolloverString(rollover.Number, rollover.Location,
                        String.Format("Page{0}HotSpot{1}", page, rollover.Number),
                        graphicHighlightName,
                        rollover.HighlightLocation,
                        String.Format(rollover.AudioName, page, rollover.Number));
            }
            return string.Format("<rollovers>{0}</rollovers>", rolloverString);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private static String CreatePageString(int page, string text)
        {
            return String.Format(@"<page number=""{0}"">{1}</page>",
                page, text);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        private static string CreateLocationString(Point location)
        {
            String pos = String.Format("{0}, {1}", location.X, location.Y);
            return String.Format("<location>{0}</location>",
                pos);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="width"></param>
        /// <returns></returns>
        private static string CreateWidthString(double width)
        {
            // Uses the current culture, like the other numeric helpers, so the decimal separator
            // depends on the machine's settings.
            return String.Format("<width>{0}</width>",
                width.ToString());
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private static string CreateTextColorString(Color color)
        {
            // Only R, G and B are written; alpha is dropped, so partly transparent colours come
            // out opaque.
            String colors = String.Format("{0}, {1}, {2}", color.R.ToString(), color.G.ToString(),
                color.B.ToString());
            return String.Format("<textColor>{0}</textColor>",
                colors);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private static string CreateTextHighlightColorString(Color color)
        {
            String colors = String.Format("{0}, {1}, {2}", color.R.ToString(), color.G.ToString(),
                color.B.ToString());
            return String.Format("<highlightColor>{0}</highlightColor>",
                colors);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="fontSize"></param>
        /// <returns></returns>
        private static string CreateFontSizeString(double fontSize)
        {
            return String.Format("<fontSize>{0}</fontSize>",
                fontSize.ToString());
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string CreateHeaderString(string text)
        {
            // Wraps the text in bold tags and centres it. The text is inserted unescaped, as it is
            // by every helper here, so markup characters in book data pass straight into the XML.
            return String.Format("<text><b>{0}</b></text><textAlignment>Center</textAlignment>",
                text);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string CreateTextString(string text)
        {
            return String.Format("<text>{0}</text>",
                text);
        }
        /// <summary>
        /// creates the xml element string that represents the text and relevant data for the contextually
        /// importantworks
        /// </summary>
        /// <param name="lineNumber"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string CreateLinesString(int lineNumber, string text)
        {
            return String.Format("<lines><line number=\"{0}\">{1}</line></lines>",
                lineNumber, text);
        }
        /// <summary>
        /// creates the xml element string to represent the boxes in which we place the data values
        /// for the contextually important elements
        /// </summary>
        /// <param name="boxNum"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string CreateBoxesString(int boxNum, string text)
        {
            return String.Format("<boxes><box number=\"{0}\">{1}</box></boxes>",
                boxNum, text);
        }
        #endregion
    }
}
