using System;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// The selection of a popup window's list changed: SelectedIndex is the new selection.
    /// </summary>
    public class PopupWindowSelectionChangedEventArgs : EventArgs
    {
        public int SelectedIndex { get; set; }
    }
}
