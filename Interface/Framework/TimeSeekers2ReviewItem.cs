namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A review item and the text to highlight in it.
    /// </summary>
    public class TimeSeekers2ReviewItem
    {
        public string ReviewText { get; set; }
        public string TextToHighlight { get; set; }
    }
}
