namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// A word of a text and which occurrence of it is meant (-1 when there is none): Instance
    /// counts it among the text's words, WholeInstance among whole-word matches.
    /// </summary>
    public class TextInstance
    {
        public string Text { get; set; }

        public int Instance { get; set; }

        public int WholeInstance { get; set; }
    }
}
