namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One line of a text box: its number, its text and the audio that reads it.
    /// </summary>
    public class LineData
    {
        public int LineNumber { get; set; }
        public string Text { get; set; }
        public string AudioFile { get; set; }
    }
}
