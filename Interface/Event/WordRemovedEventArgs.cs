using System;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when a word is taken out of a paragraph hotspot: the word and where it started.
    /// </summary>
    public class WordRemovedEventArgs : EventArgs
    {
        public WordRemovedEventArgs(string word, int startIndex)
        {
            Word = word;
            StartIndex = startIndex;
        }

        public string Word { get; private set; }

        public int StartIndex { get; private set; }
    }
}
