/*
 * GUI window description: id, child objects, close button, content, rect and object type.
 */
using QuaviTix;
using System.Collections.Generic;

namespace Imagine.Interface.Primitives
{
    public interface IWindow
    {
        int ID { get; set; }
        List<GuiObject> Children { get; set; }
        IGUIButton CloseButton { get; set; }
        GuiContent Content { get; set; }
        Rect Rect { get; set; }
        GuiObjectType GuiObjectType { get; }
    }
}
