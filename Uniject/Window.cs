/*
 * GUI window that holds child GUI objects and a close button kept sized to the window. Setting
 * Rect forwards the new width and height to the close button, and the explicit IWindow members
 * expose Content and the object type through that interface.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Primitives;

namespace Uniject
{
    public class Window : GuiObjectWithContent, IWindow
    {
        public Window()
        {
            GuiObjectType = GuiObjectType.Window;
            // Sized from Rect at construction; later Rect assignments resize it through the setter
            // below.
            CloseButton = new CloseButton(Rect.Width, Rect.Height);
            Children = new List<GuiObject>();
        }

        public int ID { get; set; }

        public List<GuiObject> Children { get; set; }

        public IGUIButton CloseButton { get; set; }

        /// <summary>
        /// Only the setter is overridden, so reading Rect still uses the base getter.
        /// </summary>
        public override Rect Rect
        {
            set
            {
                base.Rect = value;

                // Skips the resize when CloseButton has been set to null.
                if (CloseButton != null)
                {
                    CloseButton.ResizeToWindow(Rect.Width, Rect.Height);
                }
            }
        }

        public bool IsPasswordInfoWindow { get; set; }

        #region Explicitly implemented interface members

        GuiContent IWindow.Content
        {
            get { return Content; }
            set { Content = value; }
        }

        GuiObjectType IWindow.GuiObjectType
        {
            get { return GuiObjectType; }
        }

        #endregion
    }
}
