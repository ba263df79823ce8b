/*
 * Input field tagged as GuiObjectType.TextField; its text, length limit and Changed event come
 * from InputField.
 */
using Imagine.Interface.Primitives;

namespace Uniject
{
    public class TextField : InputField
    {
        public TextField()
        {
            GuiObjectType = GuiObjectType.TextField;
        }
    }
}
