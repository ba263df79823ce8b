using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Raised when the application's launch URL changes.
    /// </summary>
    public class UrlEventArgs : EventArgs
    {
        public UrlEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }
}
