using Imagine.Interface.Primitives;

namespace Uniject
{
    /// <summary>
    /// A single-line text field that shows MaskChar in place of each typed character.
    /// </summary>
    public class PasswordField : InputField
    {
        public PasswordField()
        {
            GuiObjectType = GuiObjectType.PasswordField;
            MaskChar = '*';
        }

        public char MaskChar;
    }
}
