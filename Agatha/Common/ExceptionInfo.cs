using System;

namespace Agatha.Common
{
    /// <summary>
    /// The text of an exception, as it travels in a response: its type name, message and stack
    /// trace, with the inner exception kept the same way.
    /// </summary>
    public class ExceptionInfo
    {
        public string Type { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
        public ExceptionInfo InnerException { get; set; }

        public ExceptionInfo()
        {
        }

        public ExceptionInfo(Exception exception)
        {
            Type = exception.GetType().FullName;
            Message = exception.Message;
            StackTrace = exception.StackTrace;
            if (exception.InnerException != null)
            {
                InnerException = new ExceptionInfo(exception.InnerException);
            }
        }

        public override string ToString()
        {
            return Type + ": " + Message;
        }
    }
}
