using System;

namespace QuaviTix.Logging
{
    /// <summary>
    /// Provides the basic logging interface used throughout product code to support minimal logging expectations.
    /// </summary>
    public interface IPreLogger
    {
        /// <summary>
        /// Log an Info message.
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="parameters">Parameters for the message</param>
        void LogInfo(string message, params object[] parameters);

        /// <summary>
        /// Log a Debug message.
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="parameters">Parameters for the message</param>
        void LogDebug(string message, params object[] parameters);

        /// <summary>
        /// Log a Warn message.
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="parameters">Parameters for the message</param>
        void LogWarn(string message, params object[] parameters);

        /// <summary>
        /// Log an Error message.
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="parameters">Parameters for the message</param>
        void LogError(string message, params object[] parameters);

        /// <summary>
        /// Log a Verbose message.
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="parameters">Parameters for the message</param>
        void LogVerbose(string message, params object[] parameters);

        /// <summary>
        /// Log an Exception.
        /// </summary>
        /// <param name="level">What logging level to write the exception at.</param>
        /// <param name="e">Exception to log</param>
        /// <param name="message">Message to log</param>
        /// <remarks>A dump of the exception objec is always included.</remarks>
        /// <seealso cref="Exception"/>
        void Exception(LogLevel level, Exception e, object message = null);

        /// <summary>
        /// Log a message.
        /// </summary>
        /// <param name="level">The logging level for the message.</param>
        /// <param name="message">The log message body.</param>
        /// <param name="parameters">Any associated parameters required to format the payload.</param>
        void Log(LogLevel level, string message, params object[] parameters);
    }

    /// <summary>
    /// Defines the basic logging levels.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// No logging.
        /// </summary>
        Off,
        
        /// <summary>
        /// Used to indicate fatal errors, causes program exit.
        /// </summary>
        Fatal,
        
        /// <summary>
        /// Used to indicate non-fatal errors that impair performance or losses functionality.
        /// </summary>
        Error,
        
        /// <summary>
        /// Used to indicate warnings that do not affect functionality.
        /// </summary>
        Warn,
        
        /// <summary>
        /// Used for minimum tracing information, such as entering and leaving a method.
        /// </summary>
        Info,
        
        /// <summary>
        /// Used for extended tracing information.
        /// </summary>
        Verbose,
        
        /// <summary>
        /// Used for verbose and debug output.
        /// </summary>
        Debug,
        
        /// <summary>
        /// Special log level that indicates that all logging should be enabled.
        /// </summary>
        All
    }
}
