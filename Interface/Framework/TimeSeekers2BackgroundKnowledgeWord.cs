namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A background-knowledge word and the text to highlight for it.
    /// </summary>
    public class TimeSeekers2BackgroundKnowledgeWord
    {
        public string Word { get; set; }
        public string TextToHighlight { get; set; }
    }
}
