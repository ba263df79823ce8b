using System;
using System.Runtime.Serialization;

namespace QuaviTix.Diagnostics
{
    /// <summary>
    /// An exception flattened to text so that it can travel inside a log entry.
    /// </summary>
    [DataContract]
    public class SerializableException
    {
        [DataMember]
        public string ExceptionType { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string StackTrace { get; set; }

        [DataMember]
        public string FullDetails { get; set; }

        [DataMember]
        public SerializableException InnerException { get; set; }

        public SerializableException()
        {
        }

        /// <summary>
        /// With includeInnerExceptions the chain of inner exceptions is kept, one level each.
        /// </summary>
        public SerializableException(Exception exception, bool includeInnerExceptions)
        {
            ExceptionType = exception.GetType().FullName;
            Message = exception.Message;
            StackTrace = exception.StackTrace;
            FullDetails = exception.ToString();
            if (includeInnerExceptions && exception.InnerException != null)
            {
                InnerException = new SerializableException(exception.InnerException, true);
            }
        }
    }
}
