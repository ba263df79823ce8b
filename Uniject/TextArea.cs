using Imagine.Interface.Primitives;

namespace Uniject
{
    /// <summary>
    /// A multi-line text field widget.
    /// </summary>
    public class TextArea : InputField
    {
        public TextArea()
        {
            GuiObjectType = GuiObjectType.TextArea;
        }
    }
}
