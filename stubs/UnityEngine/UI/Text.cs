// Stand-in for the game engine's UnityEngine.UI.Text: headless, written from the callers. Nothing is drawn;
// the text and its settings are kept.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string _text = string.Empty;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; }
    }
}
