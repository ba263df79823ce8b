using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Text Expert dataset, numbered 1 to 8. Both members stay null until they are assigned.
    /// </summary>
    public class TextExpertDatasetData
    {
        //This property tells us the Dataset Number (1-8)
        public int Dataset { get; set; }
        public TextExpertNonlistData TextbookNonlistData { get; set; }
        public List<TextExpertListData> TextbookListData { get; set; }
    }
    /// <summary>
    /// The book's single values together with the correct answers: page number, heading and
    /// glossary word.
    /// </summary>
    public class TextExpertNonlistData
    {
        // title for the book
        public string Title { get; set; }

        // correct ToCPageNumber
        public int ToCCorrectPageNumber { get; set; }

        // Section title information
        public string SectionTitle { get; set; }

        // Section text
        public string SectionText { get; set; }

        // Text for the textbook index
        public string CorrectHeading { get; set; }

        // glossary word that is being asked about
        public string CorrectGlossaryWord { get; set; }

        // text for the sidebar (not always available)
        public string SidebarText { get; set; }
    }

    /// <summary>
    /// One contents row, which the correct answers in TextExpertNonlistData are checked against.
    /// </summary>
    public class TextExpertListData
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
