using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// One letter of a word splitter: its own text sprite, its index in the word, where it stood
    /// before the separator moved, and whether it is shifted from there.
    /// </summary>
    public class Character
    {
        public enum OffsetType
        {
            None,
            Decrement,
        }

        public Character(IText text)
        {
            Text = text;
            Offset = OffsetType.None;
        }

        public IText Text { get; private set; }

        public int Index { get; set; }

        public Point Location
        {
            get { return Text.Location; }
            set { Text.Location = value; }
        }

        public Point StartingLocation { get; set; }

        public OffsetType Offset { get; set; }
    }
}
