using QuaviTix;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// One blank of a paragraph with hotspots: what it holds now (the blank itself while empty),
    /// the word that belongs there, its context clue, where it starts in the paragraph's text and
    /// the area that takes presses. A hotspot marked correct can no longer be changed.
    /// </summary>
    public class ParagraphHotSpot
    {
        public ParagraphHotSpot(int number, string currentValue, string correctValue, string contextClue, int startIndex, Rect rect)
        {
            Number = number;
            CurrentValue = currentValue;
            CorrectValue = correctValue;
            ContextClue = contextClue;
            StartIndex = startIndex;
            Rect = rect;
            CanChange = true;
        }

        public int Number { get; private set; }

        public string CurrentValue { get; set; }

        public string CorrectValue { get; private set; }

        public string ContextClue { get; private set; }

        public int StartIndex { get; set; }

        /// <summary>
        /// One past the last character of what the hotspot holds now.
        /// </summary>
        public int EndIndex
        {
            get { return StartIndex + (CurrentValue == null ? 0 : CurrentValue.Length); }
        }

        public Rect Rect { get; set; }

        public bool IsCorrect { get; private set; }

        public bool CanChange { get; private set; }

        public bool ShowingContextWords { get; set; }

        public void MarkAsCorrect()
        {
            IsCorrect = true;
            CanChange = false;
        }
    }
}
