using System;
using Imagine.Interface.Media;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when a media element loader has finished loading; carries the loaded element.
    /// </summary>
    public class MediaLoadCompletedEventArgs : EventArgs
    {
        public MediaElement MediaElement { get; set; }
    }
}
