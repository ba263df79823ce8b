namespace Imagine.Interface.Components
{
    /// <summary>
    /// A text to be put in order, and its place (0 first) in the correct order.
    /// </summary>
    public class StringOrderPair
    {
        public StringOrderPair(string text, int correctIndex)
        {
            Text = text;
            CorrectIndex = correctIndex;
        }

        public string Text { get; set; }

        public int CorrectIndex { get; set; }
    }
}
