/*
 * Builds a square "X" button of GuiObjectType Button, placed in a window's top-right corner, and
 * passes press notifications to subscribers through FirePressed.
 */
using System;
using Imagine.Interface.Manager;
using QuaviTix;
using Uniject;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// The "X" button in the top-right corner of a GUI window.
    /// </summary>
    public class CloseButton : GuiObjectWithContent, IGUIButton
    {
        private const double Size = 20;
        private const double Margin = 4;

        public CloseButton(double windowWidth, double windowHeight)
        {
            GuiObjectType = GuiObjectType.Button;
            Content = new GuiContent { Text = "X" };
            ResizeToWindow(windowWidth, windowHeight);
        }

        public event EventHandler<PopupWindowButtonClickEventArgs> Pressed;

        public void FirePressed(object sender, PopupWindowButtonClickEventArgs e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var handler = Pressed;
            if (handler != null)
                handler(sender, e);
        }

        public void ResizeToWindow(double windowWidth, double windowHeight)
        {
            // Places the 20-unit square 4 units in from the top and right edges; for a 300-wide
            // window the rect starts at x 276 (300 - 20 - 4), y 4.
            Rect = new Rect(windowWidth - Size - Margin, Margin, Size, Size);
        }
    }
}
