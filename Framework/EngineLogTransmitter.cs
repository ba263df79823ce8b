/*
 * Sends client log entries to the engine as one log request, after turning each entry into the
 * wire RawLogEntry form. TransmitLogEntries wraps the proxy's callback-based ProcessRequest in a
 * task that completes on success or faults on failure. ReadyToSend lets the caller check whether
 * the proxy still has requests queued. A recursive helper copies an exception record into the
 * QuaviTix.Diagnostics form.
 */
using Agatha.Common;
using QuaviTix;
using QuaviTix.Logging;
using QuaviTix.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.WireEntities;
using Imagine.Services.RequestsAndResponses;
using Uniject;
using QuaviTix.Diagnostics;

namespace Imagine.Framework
{
    public class EngineLogTransmitter : ILogTransmitter
    {
        private readonly IEngineProxy _engineProxy;

        public EngineLogTransmitter(IEngineProxy engineProxy)
        {
            _engineProxy = engineProxy;
        }

        public Task TransmitLogEntries(IEnumerable<LogEntry> logEntries)
        {
            var rawLogEntries = GetRawLogEntriesFromLogEntries(logEntries);
            // The proxy reports back through callbacks, so this source turns them into a task:
            // success completes it with null, and failure faults it with a new Exception that
            // carries only the failure's message.
            var tcs = new TaskCompletionSource<object>();

            _engineProxy.ProcessRequest(new Request[] { new LogRequest { Entries = rawLogEntries.ToArray() } }, r => tcs.SetResult(null), exception => tcs.SetException(new Exception(exception.ExceptionInfo.Message)), null, null);

            return tcs.Task;
        }

        public bool ReadyToSend
        {
            // True only when the proxy has no pending requests left to send.
            get { return _engineProxy.PendingRequestsToSend == 0; }
        }

        public IEnumerable<RawLogEntry> GetRawLogEntriesFromLogEntries(IEnumerable<LogEntry> logEntries)
        {
            var RawLogEntries = new List<RawLogEntry>();
            foreach (var logEntry in logEntries)
            {
                var rawLogEntry = new RawLogEntry();

                rawLogEntry.AppName = "IL.Unity";
                rawLogEntry.HostName = Environment.MachineName;

                // Level comes from casting the severity's numeric value, so the two enums must
                // share values; LevelStr keeps the severity's own name.
                var severity = (int)(logEntry.Severity);
                rawLogEntry.Level = (LogLevel)severity;

                rawLogEntry.LevelStr = logEntry.Severity.ToString();
                rawLogEntry.LogName = "Unity";
                rawLogEntry.Message = logEntry.Message;
                rawLogEntry.ProcessId = logEntry.ProcessId;
                rawLogEntry.ThreadId = logEntry.ThreadId;
                rawLogEntry.TimeStamp = logEntry.TimeStamp;
                rawLogEntry.UserName = logEntry.Username;

                if (logEntry.Exception != null)
                {
                    // The stored exception value is rebuilt as a new Exception and then wrapped
                    // for serialization; entries without one are logged as LogType.Normal.
                    var e = new Exception(logEntry.Exception);  
                    rawLogEntry.DetailsException = new QuaviTix.Diagnostics.SerializableException(e, true);
                }

                if (logEntry.Exception != null)
                    rawLogEntry.LogType = LogType.Exception;
                else
                    rawLogEntry.LogType = LogType.Normal;

                RawLogEntries.Add(rawLogEntry);
            }

            return RawLogEntries;
        }

        public QuaviTix.Diagnostics.SerializableException ConvertSerailizableExceptionToCommonSerialzableException(SerializableException sE)
        {
            var commonSE = new QuaviTix.Diagnostics.SerializableException();
            commonSE.ExceptionType = sE.ExceptionType;
            commonSE.FullDetails = sE.FullDetails;
            commonSE.Message = sE.Message;
            commonSE.StackTrace = sE.StackTrace;

            // Recursion follows the InnerException chain until it reaches null; the object cast
            // makes this a plain reference check that skips any overloaded operator.
            if((object)sE.InnerException != null)
            {
                commonSE.InnerException = ConvertSerailizableExceptionToCommonSerialzableException(sE.InnerException);
            }

            return commonSE;
        }
    }
}
