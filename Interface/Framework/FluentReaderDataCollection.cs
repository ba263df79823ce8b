namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of FluentReader: the book, its passage and how to show and record it.
    /// </summary>
    public class FluentReaderDataCollection
    {
        public FluentReaderDataCollection(int dataSet)
        {
            DataSet = dataSet;
        }

        public int DataSet { get; private set; }
        public string DataSetName { get; set; }
        public string SkillName { get; set; }
        public string GradeLevel { get; set; }
        public string BookTitle { get; set; }
        public string AuthorName { get; set; }
        public string ReadingPassage { get; set; }
        public int WordCount { get; set; }
        public string Notes { get; set; }
        public int FontSize { get; set; }
        public string RecordingName { get; set; }

        /// <summary>
        /// Complete when the set has a name, a book title, a passage to read and a font size.
        /// </summary>
        public bool IsComplete()
        {
            return !string.IsNullOrEmpty(DataSetName)
                   && !string.IsNullOrEmpty(BookTitle)
                   && !string.IsNullOrEmpty(ReadingPassage)
                   && FontSize > 0;
        }
    }
}
