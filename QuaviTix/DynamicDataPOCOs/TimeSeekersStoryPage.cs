using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One sentence of a TimeSeekers story with its illustration and audio. TextWithBlank is the
    /// sentence with its word left out, or "n/a" when the sentence has no blank.
    /// </summary>
    public class TimeSeekersStoryPage
    {
        public string Illustration { get; set; }
        public string Text { get; set; }
        public string SentenceAudio { get; set; }
        public string TextWithBlank { get; set; }
        public string CorrectWord { get; set; }
        public List<string> WordsToHighlight { get; set; }
        public string WordListAudio { get; set; }
    }
}
