using System.Collections.Generic;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// A press on a popup window's button: which window, and what the window asks to launch
    /// (activity, data set, times through and activity-specific values).
    /// </summary>
    public class PopupWindowButtonClickEventArgs : PressEventArgs
    {
        public int WindowId { get; set; }

        public string Activity { get; set; }

        public int DataSet { get; set; }

        public int TimesThrough { get; set; }

        public Dictionary<string, string> ActivitySpecific { get; set; }

        public bool AutomationInterruptMedia { get; set; }
    }
}
