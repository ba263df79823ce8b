using System;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;

namespace Uniject
{
    /// <summary>
    /// A push button widget; the window controller calls FirePressed when it is clicked.
    /// </summary>
    public class Button : GuiObjectWithContent
    {
        public Button()
        {
            GuiObjectType = GuiObjectType.Button;
        }

        public event EventHandler<PopupWindowButtonClickEventArgs> Pressed;

        public void FirePressed(object sender, PopupWindowButtonClickEventArgs e)
        {
            // Copied to a local so that an unsubscribe between the null check and the call cannot
            // cause a null invocation.
            var handler = Pressed;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
