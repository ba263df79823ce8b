using System;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The outcome of a request to the server: whether it succeeded.
    /// </summary>
    public class RequestResult : EventArgs
    {
        public RequestResult(bool success)
        {
            Success = success;
        }

        public bool Success { get; private set; }
    }
}
