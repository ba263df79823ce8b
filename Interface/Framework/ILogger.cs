using System;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The logging interface used throughout the client.
    /// </summary>
    /// <remarks>
    /// Some loggers implement the measurement forms, the forceUpload form of Info and the
    /// measurement form of ForceLogToEngine; for the rest the defaults below pass those calls on
    /// to the plain form of the same level, without the extra argument.
    /// </remarks>
    public interface ILogger
    {
        void Exception(Exception exception);

        void Error(string message);

        void ErrorFormat(string message, params object[] args);

        void Warning(string message);

        void WarnFormat(string message, params object[] args);

        void InfoFormat(string message, params object[] args);

        void Debug(string message);

        void DebugFormat(string message, params object[] args);

        void Info(string message)
        {
            Info(message, false);
        }

        void Info(string message, bool forceUpload)
        {
            Info(message);
        }

        void ForceLogToEngine(LogLevel logLevel, string message)
        {
            ForceLogToEngine(logLevel, message, null);
        }

        void ForceLogToEngine(LogLevel logLevel, string message, int? measurement)
        {
            ForceLogToEngine(logLevel, message);
        }

        void ErrorMeasurement(string message, int measurement)
        {
            Error(message);
        }

        void WarningMeasurement(string message, int measurement)
        {
            Warning(message);
        }

        void InfoMeasurement(string message, int measurement)
        {
            Info(message);
        }
    }
}
