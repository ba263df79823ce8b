using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Passed to a request's retry handler when a server request is slow or failed: when it was
    /// first sent and last resent, the error if it failed, and whether it is paused. The handler
    /// answers with what to do next.
    /// </summary>
    public class NetworkRetryEventArgs : EventArgs
    {
        public NetworkRetryEventArgs(DateTime lastRequestStartTime, DateTime originalRequestStartTime)
            : this(lastRequestStartTime, originalRequestStartTime, null, false)
        {
        }

        public NetworkRetryEventArgs(DateTime lastRequestStartTime, DateTime originalRequestStartTime, OnErrorEventArgs errorEventArgs, bool requestPaused)
        {
            LastRequestStartTime = lastRequestStartTime;
            OriginalRequestStartTime = originalRequestStartTime;
            ErrorEventArgs = errorEventArgs;
            RequestPaused = requestPaused;
        }

        public DateTime LastRequestStartTime { get; private set; }

        public DateTime OriginalRequestStartTime { get; private set; }

        /// <summary>
        /// The error, or null when the request is only slow.
        /// </summary>
        public OnErrorEventArgs ErrorEventArgs { get; private set; }

        public bool RequestPaused { get; private set; }
    }
}
