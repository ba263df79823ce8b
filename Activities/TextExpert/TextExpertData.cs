/*
 * Builds the page content for one numbered textbook dataset (1 to 6) from the record that
 * TextExpertDataProvider returns. The scalar text properties read and write straight through to
 * that record's non-list part. The list, dictionary and layout properties are filled once by the
 * constructor. The constructor first walks the list entries to fill the table of contents, the
 * glossary and an HTML-style sequence of headings and paragraphs. A switch on the dataset number
 * then sets captions, their points, chart and sidebar points, paragraph font size and Index.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.TextBook;
using QuaviTix;

namespace Imagine.Activities.TextExpert
{
    public class TextExpertData : ITextBookData
    {
        /// <summary>
        /// Fetched once in the constructor. Sets on Title, ToCCorrect, CorrectHeading,
        /// CorrectGlossWord and SidebarText write into this record's TextbookNonlistData, so later
        /// reads of the record see them.
        /// </summary>
        private readonly QuaviTix.DynamicDataPOCOs.TextExpertDatasetData _datasetData;

        #region ITextBookData
        public string Title { get { return _datasetData.TextbookNonlistData.Title; } set { _datasetData.TextbookNonlistData.Title = value; } }
        public Dictionary<string, int> TableOfContents { get; set; }
        public int ToCCorrect { get { return _datasetData.TextbookNonlistData.ToCCorrectPageNumber; } set { _datasetData.TextbookNonlistData.ToCCorrectPageNumber = value; } }
        public string CorrectHeading { get { return _datasetData.TextbookNonlistData.CorrectHeading; } set { _datasetData.TextbookNonlistData.CorrectHeading = value; } }
        public List<string> HeadingsAndText { get; set; }
        public string CorrectGlossWord { get { return _datasetData.TextbookNonlistData.CorrectGlossaryWord; } set { _datasetData.TextbookNonlistData.CorrectGlossaryWord = value; } }
        public List<string> LeftPageCaptions { get; set; }
        public List<Point> LeftPageAidLocs { get; set; }
        public List<string> RightPageCaptions { get; set; }
        public List<Point> RightPageAidLocs { get; set; }
        public Point ChartLoc { get; set; }
        public string SidebarText { get { return _datasetData.TextbookNonlistData.SidebarText; } set { _datasetData.TextbookNonlistData.SidebarText = value; } }
        public Point SidebarLoc { get; set; }
        public Dictionary<string, string> GlossaryWords { get; set; }
        public string Index { get; set; }
        public int ParaFontSize { get; set; }
        public string[] DisabledSectionHeadings { get; set; }
        public string[] ChartHeadings { get; set; }
        #endregion

        /// <summary>
        /// The dataset number both selects the record from dataProvider and picks the per-dataset
        /// layout in the switch below.
        /// </summary>
        public TextExpertData(int dataSet, TextExpertDataProvider dataProvider)
        {
            _datasetData = dataProvider.GetDatasetData(dataSet);
            // The sequence always opens with the section title as an h1 item and the section text
            // as a p item. The provider turns empty strings into null, and concatenation treats
            // null as empty, so a blank title still yields "<h1></h1>".
            HeadingsAndText = new List<string>
            {
                "<h1>" + _datasetData.TextbookNonlistData.SectionTitle + "</h1>",
                "<p>" + _datasetData.TextbookNonlistData.SectionText + "</p>"
            };

            TableOfContents = new Dictionary<string, int>();
            GlossaryWords = new Dictionary<string, string>();

            for (var i = 0; i < _datasetData.TextbookListData.Count; i++)
            {
                var listData = _datasetData.TextbookListData[i];
                // Dictionary.Add throws on a repeated ToCSectionTitle and on a null one, and an
                // empty title from the provider arrives as null. Each entry must therefore carry a
                // distinct, non-empty title.
                TableOfContents.Add(listData.ToCSectionTitle, listData.ToCPageNumber);
                // A glossary word is optional per entry, but a repeated word makes Add throw. A
                // null GlossaryWordText is stored as the definition.
                if (listData.GlossaryWord != null)
                {
                    GlossaryWords.Add(listData.GlossaryWord, listData.GlossaryWordText);
                }
                if (listData.Heading != null)
                {
                    // For dataset 5 only entries 0, 1 and 2 add headings and paragraphs, while
                    // later entries still feed the table of contents and glossary above.
                    // Paragraphs are only added under a non-null heading.
                    if (dataSet != 5 || i <= 2)
                    {
                        HeadingsAndText.Add("<h2>" + listData.Heading + "</h2>");
                    }
                    if (listData.HeadingText != null)
                    {
                        if (dataSet != 5 || i <= 2)
                        {
                            // Paragraphs are separated by blank lines, and RemoveEmptyEntries
                            // drops empty pieces. For example, "A\n\n\n\nB" gives the two items
                            // <p>A</p> and <p>B</p>, while a single \n stays inside its paragraph.
                            foreach (var para in listData.HeadingText.Split(new []{"\n\n"}, StringSplitOptions.RemoveEmptyEntries))
                            {
                                HeadingsAndText.Add("<p>" + para + "</p>");
                            }
                            // && binds tighter than ||, so this matches entry 1 of dataset 3 or
                            // entry 4 of dataset 4. Together with the checks below, one empty
                            // paragraph follows those entries and entry 0 of dataset 6, and three
                            // follow entry 1 of dataset 5, but only when the entry has both a
                            // heading and heading text.
                            if (dataSet == 3 && i == 1 || dataSet == 4 && i == 4)
                            {
                                HeadingsAndText.Add("<p></p>");
                            }
                            if (dataSet == 5 && i == 1)
                            {
                                HeadingsAndText.Add("<p></p>");
                                HeadingsAndText.Add("<p></p>");
                                HeadingsAndText.Add("<p></p>");
                            }
                            if (dataSet == 6 && i == 0)
                            {
                                HeadingsAndText.Add("<p></p>");
                            }
                        }
                    }
                }
            }

            // Each case fills caption lists and point lists of equal length that pair up by
            // position. Cases read list entries by fixed index, so dataset 1 needs at least four
            // entries, datasets 4 and 6 at least two, and datasets 2 and 3 at least one; otherwise
            // the list indexer throws ArgumentOutOfRangeException.
            switch (dataSet)
            {
                // Dataset 1 is the only case that leaves ChartLoc and Index unassigned. Like
                // dataset 2, it uses font size 20 and the sidebar point (-1000, -1000).
                case 1:
                    LeftPageCaptions = new List<string>
                    {
                        _datasetData.TextbookListData[0].LeftVisualAidText,
                        _datasetData.TextbookListData[1].LeftVisualAidText,
                        _datasetData.TextbookListData[2].LeftVisualAidText
                    };
                    LeftPageAidLocs = new List<Point>
                    {
                        new Point(220, 78),
                        new Point(220, 235),
                        new Point(220, 393)
                    };
                    RightPageCaptions = new List<string>
                    {
                        _datasetData.TextbookListData[0].RightVisualAidText,
                        _datasetData.TextbookListData[1].RightVisualAidText,
                        _datasetData.TextbookListData[2].RightVisualAidText,
                        _datasetData.TextbookListData[3].RightVisualAidText
                    };
                    RightPageAidLocs = new List<Point>
                    {
                        new Point(6, 156),
                        new Point(122, 156),
                        new Point(238, 156),
                        new Point(221, 302)
                    };
                    SidebarLoc = new Point(-1000, -1000);
                    ParaFontSize = 20;
                    break;
                // Dataset 2 sets no right-page captions or points, so both lists stay null.
                case 2:
                    LeftPageCaptions = new List<string>
                    {
                        _datasetData.TextbookListData[0].LeftVisualAidText
                    };
                    LeftPageAidLocs = new List<Point>
                    {
                        new Point(183, 283)
                    };
                    ChartLoc = new Point(-1, 256);
                    SidebarLoc = new Point(-1000, -1000);
                    ParaFontSize = 20;
                    Index = "";
                    break;
                case 3:
                    LeftPageCaptions = new List<string>
                    {
                        _datasetData.TextbookListData[0].LeftVisualAidText
                    };
                    LeftPageAidLocs = new List<Point>
                    {
                        new Point(196, 293)
                    }; 
                    RightPageCaptions = new List<string>
                    {
                        _datasetData.TextbookListData[0].RightVisualAidText
                    };
                    RightPageAidLocs = new List<Point>
                    {
                        new Point(168, 134)
                    };
                    ChartLoc = new Point(-2, 313);
                    SidebarLoc = new Point(248, 314);
                    ParaFontSize = 18;
                    Index = "";
                    break;
                case 4:
                    LeftPageCaptions = new List<string>
                    {
                        _datasetData.TextbookListData[0].LeftVisualAidText,
                        _datasetData.TextbookListData[1].LeftVisualAidText
                    };
                    LeftPageAidLocs = new List<Point>
                    {
                        new Point(223, 126),
                        new Point(234, 296)
                    };
                    RightPageCaptions = new List<string>
                    {
                        _datasetData.TextbookListData[0].RightVisualAidText
                    };
                    RightPageAidLocs = new List<Point>
                    {
                        new Point(218, 14)
                    };
                    ChartLoc = new Point(3, 329);
                    SidebarLoc = new Point(248, 331);
                    ParaFontSize = 18;
                    Index = "";
                    break;
                // Dataset 5 takes its three captions from literal text rather than from list
                // entries.
                case 5:
                    LeftPageCaptions = new List<string>
                    {
                        "Full Moon"
                    };
                    LeftPageAidLocs = new List<Point>
                    {
                        new Point(230, 289)
                    };
                    RightPageCaptions = new List<string>
                    {
                        "First Quarter",
                        "Third Quarter"
                    };
                    RightPageAidLocs = new List<Point>
                    {
                        new Point(230, 37),
                        new Point(230, 153)
                    };
                    ChartLoc = new Point(2, 349);
                    SidebarLoc = new Point(222, 349);
                    ParaFontSize = 18;
                    Index = "";
                    break;
                // Dataset 6 has no left-page visuals, so LeftPageCaptions and LeftPageAidLocs stay
                // null.
                case 6:
                    RightPageCaptions = new List<string>
                    {
                        _datasetData.TextbookListData[0].RightVisualAidText,
                        _datasetData.TextbookListData[1].RightVisualAidText
                    };
                    RightPageAidLocs = new List<Point>
                    {
                        new Point(222, 24),
                        new Point(222, 341)
                    };
                    ChartLoc = new Point(12, 398);
                    SidebarLoc = new Point(224, 157);
                    ParaFontSize = 18;
                    Index = "";
                    break;
                // A number outside 1 to 6 ends construction only here, after the provider call and
                // the list loop have already run.
                default:
                    throw new ArgumentException("Invalid IText Expert dataset.");
            }
        }
    }
}
