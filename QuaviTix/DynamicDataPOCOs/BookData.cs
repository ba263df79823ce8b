using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One book, read from its JSON file: its names and numbers, where the cover puts the title,
    /// author and illustrator, its word lists, its glossary and its pages in reading order (the
    /// cover not included).
    /// </summary>
    public class BookData
    {
        public string BookName { get; set; }
        public int BookNumber { get; set; }
        public int LessonNumber { get; set; }
        public int MidStartPage { get; set; }
        public int EndStartPage { get; set; }
        public bool IsReadable { get; set; }
        public Point TitleLoc { get; set; }
        public Point AuthorLoc { get; set; }
        public Point IllustratorLoc { get; set; }
        public List<string> StretchWords { get; set; }
        public List<string> SightWords { get; set; }
        public List<GlossaryEntryData> Glossary { get; set; }
        public List<PageData> Pages { get; set; }
    }
}
