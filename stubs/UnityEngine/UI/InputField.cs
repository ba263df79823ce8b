// Stand-in for the game engine's UnityEngine.UI.InputField: headless, written from the callers. The text is kept.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }
    }
}
