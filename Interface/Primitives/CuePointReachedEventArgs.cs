using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Raised when playing audio reaches one of its cue points: the cue's text (usually the word
    /// being spoken) and its time in milliseconds.
    /// </summary>
    public class CuePointReachedEventArgs : EventArgs
    {
        public CuePointReachedEventArgs(string text, int time)
        {
            Text = text;
            Time = time;
        }

        public string Text { get; set; }

        public int Time { get; private set; }
    }
}
