using System;
using QuaviTix.Diagnostics;

namespace QuaviTix.Logging
{
    /// <summary>
    /// One log line as it is sent to the log store: who wrote it, where, when and how severe.
    /// </summary>
    public class RawLogEntry
    {
        public string AppName { get; set; }
        public string HostName { get; set; }
        public string UserName { get; set; }
        public string LogName { get; set; }
        public LogLevel Level { get; set; }
        public string LevelStr { get; set; }
        public LogType LogType { get; set; }
        public string Message { get; set; }
        public int ProcessId { get; set; }
        public int ThreadId { get; set; }
        public DateTime TimeStamp { get; set; }
        public SerializableException DetailsException { get; set; }
    }
}
