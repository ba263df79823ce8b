using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One storybook of CuentameUnCuento: the title page, two phrases and the pages in the order
    /// they were read.
    /// </summary>
    public class CuentameUnCuentoData
    {
        public CuentameUnCuentoData()
        {
            TitlePage = new TitlePageData();
            Pages = new List<Page>();
        }

        public int Dataset { get; set; }
        public TitlePageData TitlePage { get; set; }
        public string Phrase1 { get; set; }
        public string Phrase2 { get; set; }
        public List<Page> Pages { get; set; }

        /// <summary>
        /// Where the title, author and illustrator go on the cover, and where their highlights go.
        /// </summary>
        public class TitlePageData
        {
            public string Title { get; set; }
            public Point TitleLocation { get; set; }
            public Point AuthorLocation { get; set; }
            public Point IllustratorLocation { get; set; }
            public Point TitleHighlightLocation { get; set; }
            public Point AuthorHighlightLocation { get; set; }
            public Point IllustratorHighlightLocation { get; set; }
        }

        /// <summary>
        /// One page: its text boxes with their locations, sizes and styling, and its hotspots by
        /// name ("HotSpot1" to "HotSpot5"). The lists stay null until the data supplies them.
        /// </summary>
        public class Page
        {
            public Page()
            {
                Hotspots = new Dictionary<string, PageHotspot>();
            }

            public int PageNumber { get; set; }
            public Point PageDropboxLocation { get; set; }
            public List<string> TextBoxes { get; set; }
            public List<Point> TextBoxLocations { get; set; }
            public List<double> TextWidths { get; set; }
            public List<double> TextHeights { get; set; }
            public string TextFontFamily { get; set; }
            public Color TextColor { get; set; }
            public Color TextHighlightColor { get; set; }
            public double TextSize { get; set; }
            public Dictionary<string, PageHotspot> Hotspots { get; set; }
        }

        /// <summary>
        /// A rollover spot on a page, with its audio and an optional highlight graphic.
        /// HighlightLocation stays null until the data supplies one.
        /// </summary>
        public class PageHotspot
        {
            public int Number { get; set; }
            public string Name { get; set; }
            public string AudioName { get; set; }
            public Point Location { get; set; }
            public bool HasHighlightGraphic { get; set; }
            public Point? HighlightLocation { get; set; }
        }
    }
}
