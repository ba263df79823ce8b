using System;
using Agatha.Common;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A failed server request: the exception as the server (or the proxy) reported it and its
    /// kind.
    /// </summary>
    public class OnErrorEventArgs : EventArgs
    {
        public OnErrorEventArgs(ExceptionInfo exceptionInfo, ExceptionType exceptionType)
        {
            ExceptionInfo = exceptionInfo;
            ExceptionType = exceptionType;
        }

        public ExceptionInfo ExceptionInfo { get; private set; }

        public ExceptionType ExceptionType { get; private set; }
    }
}
