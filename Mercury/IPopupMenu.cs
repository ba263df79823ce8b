using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// An interface for popup menus to cover sudden messages, such as poor internet, overwrite notices, etc.
    /// </summary>
    public interface IPopupMenu
    {
        /// <summary>
        /// button2 and callback2 default to null, so callers may leave both out.
        /// </summary>
        void ShowMessage(string message, string button1, Action callback1, string button2=null, Action callback2=null);   
    }
}
