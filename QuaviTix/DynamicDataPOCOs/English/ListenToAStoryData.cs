/*
 * Describes a story book dataset: a title page with positions for the title, author and
 * illustrator and their highlights, then numbered pages that each carry text with its layout, font
 * and colors plus named hotspots with audio. The constructor creates the page list and the title
 * page, so neither starts null.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs.English
{
    ///<summary>
    /// Class which holds the POCO structure for Listen to a Story data.
    ///</summary>
    public class ListenToAStoryData
    {
        public class TitlePageInfo
        {
            public string Title { get; set; }
            public Point TitleLocation { get; set; }
            public Point TitleHighlightLocation { get; set; }
            public Point AuthorLocation { get; set; }
            public Point AuthorHighlightLocation { get; set; }
            public Point IllustratorLocation { get; set; }
            public Point IllustratorHighlightLocation { get; set; }
        }
        public class Page
        {
            public int PageNumber { get; set; }
            /// <summary>
            /// Nullable, so null stands for a page with no dropbox position, while the plain Point
            /// fields always hold a value.
            /// </summary>
            public Point? PageDropboxLocation { get; set; }
            public string Text { get; set; }
            public Point TextLocation { get; set; }
            public double TextWidth { get; set; }
            public double TextHeight { get; set; } 
            public string TextFontFamily { get; set; }
            public Color TextColor { get; set; }
            public Color TextHighlightColor { get; set; }
            public double TextSize { get; set; }
            /// <summary>
            /// Hotspots are keyed by string, separately from each hotspot's own Name and Number
            /// fields.
            /// </summary>
            public Dictionary<string, PageHotspot> Hotspots { get; set; }
            public Page() 
            {
                Hotspots = new Dictionary<string, PageHotspot>();
            }
        }

        public class PageHotspot
        {
            public string Name { get; set; }
            public int Number { get; set; }
            public string AudioName { get; set; }
            public Point Location { get; set; }
            public bool HasHighlightGraphic { get; set; }
            /// <summary>
            /// Nullable, so a hotspot can have no highlight position at all; HasHighlightGraphic is
            /// a separate flag that nothing here ties to this value.
            /// </summary>
            public Point? HighlightLocation { get; set; } 
        }

        public int Dataset { get; set; }
        public List<Page> Pages { get; private set; }
        public TitlePageInfo TitlePage { get; set; }
        public string Phrase1 { get; set; }
        public string Phrase2 { get; set; }

        public ListenToAStoryData()
        {
            Pages = new List<Page>();
            TitlePage = new TitlePageInfo();
        }
    }
}
