/*
 * Implements every ILogger call by forwarding to one abstract Log method with a fixed level, a
 * force flag and an optional measurement, so a subclass writes only Log and Exception. Format
 * variants build the text with string.Format first and plain variants pass it unchanged. The
 * Measurement variants and the second ForceLogToEngine attach a number, and every other call
 * leaves it null.
 */
using System;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Base for loggers that write every level through one Log method. Format calls are
    /// formatted here; ForceLogToEngine is the only call that passes forceToEngine as true.
    /// </summary>
    public abstract class LoggerBase : ILogger
    {
        /// <summary>
        /// Exceptions never go through Log, so a subclass must handle them on its own.
        /// </summary>
        public abstract void Exception(Exception exception);

        public abstract void Log(LogLevel level, string message, bool forceToEngine, int? measurement = null);

        public void Error(string message)
        {
            Log(LogLevel.Error, message, false);
        }

        public void ErrorMeasurement(string message, int measurement)
        {
            Log(LogLevel.Error, message, false, measurement);
        }

        /// <summary>
        /// string.Format runs before Log sees the text. A null format throws ArgumentNullException
        /// here, and a placeholder past the arguments, such as "{1}" with one argument, throws
        /// FormatException.
        /// </summary>
        public void ErrorFormat(string message, params object[] args)
        {
            Log(LogLevel.Error, string.Format(message, args), false);
        }

        public void Warning(string message)
        {
            Log(LogLevel.Warn, message, false);
        }

        public void WarningMeasurement(string message, int measurement)
        {
            Log(LogLevel.Warn, message, false, measurement);
        }

        public void WarnFormat(string message, params object[] args)
        {
            Log(LogLevel.Warn, string.Format(message, args), false);
        }

        public void Info(string message)
        {
            Log(LogLevel.Info, message, false);
        }

        /// <summary>
        /// forceUpload goes straight into forceToEngine, so Info(message, true) reaches Log exactly
        /// as ForceLogToEngine(LogLevel.Info, message) does.
        /// </summary>
        public void Info(string message, bool forceUpload)
        {
            Log(LogLevel.Info, message, forceUpload);
        }

        public void InfoMeasurement(string message, int measurement)
        {
            Log(LogLevel.Info, message, false, measurement);
        }

        public void InfoFormat(string message, params object[] args)
        {
            Log(LogLevel.Info, string.Format(message, args), false);
        }

        public void Debug(string message)
        {
            Log(LogLevel.Debug, message, false);
        }

        public void DebugFormat(string message, params object[] args)
        {
            Log(LogLevel.Debug, string.Format(message, args), false);
        }

        public void ForceLogToEngine(LogLevel logLevel, string message)
        {
            Log(logLevel, message, true);
        }

        public void ForceLogToEngine(LogLevel logLevel, string message, int? measurement)
        {
            Log(logLevel, message, true, measurement);
        }
    }
}
