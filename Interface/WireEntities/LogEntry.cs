using System;
using Imagine.Interface.Enum;

namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// One client log line queued for upload: when, who, on which platform and version, how
    /// severe, and the message or exception text. It is stored as XML while it waits.
    /// </summary>
    public class LogEntry
    {
        public DateTime TimeStamp { get; set; }

        public Severity Severity { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The exception's text, or null for a plain message.
        /// </summary>
        public string Exception { get; set; }

        public int ProcessId { get; set; }

        public int ThreadId { get; set; }

        public string Username { get; set; }

        public Platform? Platform { get; set; }

        public string Version { get; set; }
    }
}
