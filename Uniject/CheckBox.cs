/*
 * A GUI check box element: the constructor tags it as GuiObjectType.CheckBox and stores its label,
 * and Checked holds its ticked state.
 */
using Imagine.Interface.Primitives;

namespace Uniject
{
    public class CheckBox : GuiObjectWithContent
    {
        public CheckBox(string label)
        {
            GuiObjectType = GuiObjectType.CheckBox;
            Label = label;
        }

        public string Label { get; set; }
        public bool Checked;
    }
}
