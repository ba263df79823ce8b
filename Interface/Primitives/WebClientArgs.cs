using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Raised when a web call succeeds or fails: the URL and, on failure, the error message.
    /// </summary>
    public class WebClientArgs : EventArgs
    {
        public string Url { get; set; }

        public string Error { get; set; }
    }
}
