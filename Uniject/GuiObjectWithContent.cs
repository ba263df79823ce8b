/*
 * Abstract base for GUI objects that carry a GuiContent value on top of the GuiObject state they
 * inherit.
 */
using Imagine.Interface.Primitives;

namespace Uniject
{
    public abstract class GuiObjectWithContent : GuiObject
    {
        protected GuiObjectWithContent()
        {
        }

        public GuiContent Content { get; set; }
    }
}
