namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// What an immediate-mode GUI object shows.
    /// </summary>
    public class GuiContent
    {
        public string Text { get; set; }
    }
}
