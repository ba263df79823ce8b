using Imagine.Interface.Manager;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// A press on one box of a paragraph with boxes: the press, the box's index and what the box
    /// holds.
    /// </summary>
    public class BoxPressedEventArgs : PressEventArgs
    {
        public int BoxIndex { get; set; }

        public string BoxContents { get; set; }
    }
}
