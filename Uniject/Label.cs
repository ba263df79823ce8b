/*
 * A GUI label: content comes from the base class, and the type tag is GuiObjectType.Label.
 */
using Imagine.Interface.Primitives;

namespace Uniject
{
    public class Label : GuiObjectWithContent
    {
        public Label()
        {
            GuiObjectType = GuiObjectType.Label;
        }
    }
}
