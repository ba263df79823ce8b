using Imagine.Interface.Manager;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// A press on one letter of a separable text: which letter (its index and text) and where.
    /// </summary>
    public class LetterPressEventArgs : PressEventArgs
    {
        public int Index { get; set; }

        public string Letter { get; set; }
    }
}
