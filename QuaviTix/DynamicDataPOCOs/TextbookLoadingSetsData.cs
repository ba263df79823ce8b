using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Text Explorer dataset, numbered 1 to 8, holding the book's single values and its
    /// repeated rows.
    /// </summary>
    public class TextExplorerDatasetData
    {
        //This property tells us the Dataset Number (1-8)
        public int Dataset { get; set; }
        public TextExplorerNonlistData TextbookNonlistData { get; set; }
        /// <summary>
        /// One entry for each table-of-contents row or heading. Not initialised here.
        /// </summary>
        public List<TextExplorerListData> TextbookListData { get; set; }
    }
    public class TextExplorerNonlistData
    {
        // title for the book
        public string Title { get; set; }

        // Section title information
        public string SectionTitle { get; set; }

        // Section text
        public string SectionText { get; set; }

        // Text for the textbook index
        public string IndexText { get; set; }

        // text for the sidebar (not always available)
        public string SidebarText { get; set; }
    }

    /// <summary>
    /// One contents row, with its heading text, its visual aids and its glossary word.
    /// </summary>
    public class TextExplorerListData
    {
        // table of contents section title
        public string ToCSectionTitle { get; set; }

        // table of contents page number
        public int ToCPageNumber { get; set; }

        // heading where the concept can be found
        public string Heading { get; set; }

        // text paragraph
        public string HeadingText { get; set; }

        // left and right visual aid text (not always available)
        public string LeftVisualAidText { get; set; }
        public string RightVisualAidText { get; set; }

        // glossary word for this header
        public string GlossaryWord { get; set; }

        // glossary description
        public string GlossaryWordText { get; set; }
    }
}
