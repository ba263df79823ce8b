namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// A category of the student's word book, as read from its data: its name, and the row and
    /// order in which it is shown.
    /// </summary>
    public class MyWordBookCategory
    {
        public string Name { get; set; }

        public int Row { get; set; }

        public int Order { get; set; }
    }
}
