/*
 * Fans each log call out to a list of child loggers after a level check and a chain of text
 * transforms, so every sink gets the same transformed text. Every message method funnels through
 * Send with a lambda that picks the matching ILogger method. Exception skips the transforms and
 * ForceLogToEngine skips the level check. Loggers and transforms are only ever appended, never
 * removed.
 */
using System.Collections.Generic;
using System;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Passes log calls on to the loggers added to it, dropping messages less severe than
    /// LogLevel. Messages go through the added transforms, in the order added, before they are
    /// passed on; exceptions are passed on as they are. Forced messages pass any level.
    /// </summary>
    public class LoggerProxy : ILogger
    {
        /// <summary>
        /// Adding the same logger twice makes it receive every message twice.
        /// </summary>
        private readonly List<ILogger> _loggers = new List<ILogger>();
        private readonly List<ILogTransformer> _transforms = new List<ILogTransformer>();

        public LoggerProxy(LogLevel logLevel)
        {
            LogLevel = logLevel;
        }

        public LogLevel LogLevel { get; set; }

        public void AddLogger(ILogger logger)
        {
            _loggers.Add(logger);
        }

        public void AddTransform(ILogTransformer transform)
        {
            _transforms.Add(transform);
        }

        /// <summary>
        /// Compares the underlying enum values: a level passes when its value is not greater than
        /// LogLevel's, so LogLevel itself and every lower-valued level pass.
        /// </summary>
        private bool Passes(LogLevel level)
        {
            return level <= LogLevel;
        }

        /// <summary>
        /// Each transform receives the previous one's output, so with transforms A then B the
        /// result is B(A(message)); with no transforms the message comes back unchanged.
        /// </summary>
        private string Transform(LogLevel level, string message)
        {
            foreach (var transform in _transforms)
            {
                message = transform.Transform(level, message);
            }
            return message;
        }

        /// <summary>
        /// Transforms run once here, before the loop, not once per logger. With no loggers the
        /// transforms still run and nothing is written.
        /// </summary>
        private void Send(LogLevel level, string message, Action<ILogger, string> write)
        {
            if (!Passes(level))
                return;

            message = Transform(level, message);
            foreach (var logger in _loggers)
            {
                write(logger, message);
            }
        }

        public void Exception(Exception exception)
        {
            if (!Passes(LogLevel.Error))
                return;

            foreach (var logger in _loggers)
            {
                logger.Exception(exception);
            }
        }

        public void Error(string message)
        {
            Send(LogLevel.Error, message, (l, m) => l.Error(m));
        }

        public void ErrorMeasurement(string message, int measurement)
        {
            Send(LogLevel.Error, message, (l, m) => l.ErrorMeasurement(m, measurement));
        }

        /// <summary>
        /// Formatting happens before the level check, so a dropped message still pays for
        /// string.Format and still throws on a bad format.
        /// </summary>
        public void ErrorFormat(string message, params object[] args)
        {
            Error(string.Format(message, args));
        }

        public void Warning(string message)
        {
            Send(LogLevel.Warn, message, (l, m) => l.Warning(m));
        }

        public void WarningMeasurement(string message, int measurement)
        {
            Send(LogLevel.Warn, message, (l, m) => l.WarningMeasurement(m, measurement));
        }

        public void WarnFormat(string message, params object[] args)
        {
            Warning(string.Format(message, args));
        }

        public void Info(string message)
        {
            Send(LogLevel.Info, message, (l, m) => l.Info(m));
        }

        /// <summary>
        /// The level filter still applies: forceUpload only travels to the children and does not
        /// let an Info message past a stricter LogLevel.
        /// </summary>
        public void Info(string message, bool forceUpload)
        {
            Send(LogLevel.Info, message, (l, m) => l.Info(m, forceUpload));
        }

        public void InfoMeasurement(string message, int measurement)
        {
            Send(LogLevel.Info, message, (l, m) => l.InfoMeasurement(m, measurement));
        }

        public void InfoFormat(string message, params object[] args)
        {
            Info(string.Format(message, args));
        }

        public void Debug(string message)
        {
            Send(LogLevel.Debug, message, (l, m) => l.Debug(m));
        }

        public void DebugFormat(string message, params object[] args)
        {
            Debug(string.Format(message, args));
        }

        /// <summary>
        /// There is no Passes check, so this reaches every child at any level; the transforms still
        /// run first.
        /// </summary>
        public void ForceLogToEngine(LogLevel logLevel, string message)
        {
            message = Transform(logLevel, message);
            foreach (var logger in _loggers)
            {
                logger.ForceLogToEngine(logLevel, message);
            }
        }

        public void ForceLogToEngine(LogLevel logLevel, string message, int? measurement)
        {
            message = Transform(logLevel, message);
            foreach (var logger in _loggers)
            {
                logger.ForceLogToEngine(logLevel, message, measurement);
            }
        }
    }
}
