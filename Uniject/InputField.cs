/*
 * Abstract base for editable GUI fields. It holds text that starts empty rather than null, a
 * maximum length, and a Changed event that outside code raises through FireChanged.
 */
using System;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;

namespace Uniject
{
    public abstract class InputField : GuiObject
    {
        protected InputField()
        {
            Text = string.Empty;
        }

        public event EventHandler<PopupWindowButtonInputEventArgs> Changed;

        public string Text;
        public int MaxLength;

        public void FireChanged(object sender, PopupWindowButtonInputEventArgs e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var handler = Changed;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
