using System;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised by the falling-items component when an item is clicked or the round completes: the
    /// click counts so far and the name of the word clicked.
    /// </summary>
    public class FallingItemsEventArgs : EventArgs
    {
        public FallingItemsEventArgs(int correctClicks, int incorrectClicks, string wordClicked)
        {
            CorrectClicks = correctClicks;
            IncorrectClicks = incorrectClicks;
            WordClicked = wordClicked;
        }

        public int CorrectClicks { get; private set; }

        public int IncorrectClicks { get; private set; }

        public string WordClicked { get; private set; }
    }
}
