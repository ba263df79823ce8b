using System;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when a page starts or stops reading its audio.
    /// </summary>
    public class PageAudioEventArgs : EventArgs
    {
        public PageAudioEventArgs(int pageNumber)
        {
            PageNumber = pageNumber;
        }

        public int PageNumber { get; private set; }
    }
}
