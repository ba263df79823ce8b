using System.Collections.Generic;
using Imagine.Interface.Primitives;
using QuaviTix;

namespace Uniject
{
    /// <summary>
    /// A scrolling area: Rect is the visible part, ChildrenContainerViewRect the whole area the
    /// children are laid out in, and ScrollPosition how far it is scrolled.
    /// </summary>
    public class ScrollView : GuiObject
    {
        public ScrollView()
        {
            GuiObjectType = GuiObjectType.ScrollView;
            Children = new List<GuiObject>();
        }

        public List<GuiObject> Children { get; set; }

        /// <summary>
        /// A field, so callers can set a single member such as Height in place.
        /// </summary>
        public Rect ChildrenContainerViewRect;

        public Point ScrollPosition;
    }
}
