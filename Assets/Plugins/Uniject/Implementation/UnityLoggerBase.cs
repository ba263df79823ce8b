/*
 * Routes Unity's log messages to named subscribers and writes the program's own log output to the
 * Unity console. UnityLogCallback keeps one static table of callbacks and gives Unity a single
 * dispatcher that calls each of them. UnityLogUnhandledExceptions subscribes through that table
 * and passes only exception entries to an injected ILogger. UnityLogger maps log levels onto the
 * matching Debug methods.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using UnityEngine;

namespace Assets.Plugins.Uniject.Implementation
{
    public class UnityLogCallback
    {
        /// <summary>
        /// Keyed by subscriber name, so registering the same name again replaces the earlier
        /// callback instead of adding a second one.
        /// </summary>
        private static Dictionary<string, Application.LogCallback> _callbacks = new Dictionary<string, Application.LogCallback>();

        public UnityLogCallback()
        {
        }

        public static void RegisterLogCallback(string name, Application.LogCallback callback)
        {
            _callbacks[name] = callback;
            // Unity gets the same static dispatcher on every call; the per-name table decides who
            // is called.
            Application.RegisterLogCallback(LogCallback);
        }

        static void LogCallback(string message, string stackTrace, LogType type)
        {
            foreach (var entry in _callbacks)
            {
                if(entry.Value != null)
                {
                    entry.Value(message, stackTrace, type);
                }
            }
        }
    }

    public class UnityLogUnhandledExceptions
    {
        private ILogger _logger;

        public UnityLogUnhandledExceptions(ILogger logger)
        {
            _logger = logger;
        }

        public void Watch()
        {
            // The key is fixed, so a second instance calling Watch replaces the first instance's
            // callback.
            UnityLogCallback.RegisterLogCallback("UnhandledExceptions", LogCallback);
        }

        protected void LogCallback(string message, string stackTrace, LogType type)
        {
            // Only LogType.Exception passes, so an error that UnityLogger writes through
            // Debug.LogError does not come back here.
            if (type != LogType.Exception)
            {
                return;
            }

            _logger.Error("Uncaught exception: " + message + "\n" + stackTrace);
        }
    }

    public class UnityLogger : LoggerBase
    {
        public UnityLogger()
        {
        }

        public override void Exception(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }

        /// <summary>
        /// forceToEngine has no effect here. Any level other than Error or Warn goes to UnityEngine.Debug.Log.
        /// </summary>
        public override void Log(LogLevel level, string message, bool forceToEngine, int? measurement = null)
        {
            if (measurement.HasValue)
            {
                // Example: message "Loaded" with measurement 42 becomes "Loaded Measurement: 42".
                message = message + " Measurement: " + measurement.Value;
            }

            switch (level)
            {
                case LogLevel.Error:
                    UnityEngine.Debug.LogError(message);
                    break;

                case LogLevel.Warn:
                    UnityEngine.Debug.LogWarning(message);
                    break;

                default:
                    UnityEngine.Debug.Log(message);
                    break;
            }
        }
    }
}
