using System;
using Imagine.Interface.Manager;
using QuaviTix;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A button of an immediate-mode GUI window. The window controller draws it and calls
    /// <see cref="FirePressed"/> when it is clicked.
    /// </summary>
    public interface IGUIButton
    {
        event EventHandler<PopupWindowButtonClickEventArgs> Pressed;
        Rect Rect { get; set; }
        GuiContent Content { get; set; }
        void FirePressed(object sender, PopupWindowButtonClickEventArgs e);

        /// <summary>
        /// Places the button for a window of the given size.
        /// </summary>
        void ResizeToWindow(double windowWidth, double windowHeight);
    }
}
