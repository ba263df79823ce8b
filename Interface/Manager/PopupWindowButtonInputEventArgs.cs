using System;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// The text of a popup window's input field changed: CurrentText is the text now.
    /// </summary>
    public class PopupWindowButtonInputEventArgs : EventArgs
    {
        public string CurrentText { get; set; }
    }
}
