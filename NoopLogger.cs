/*
 * Implements ILogger with empty method bodies, so it can be injected wherever a logger is required
 * and nothing is written to the Unity console.
 */
using System;
using System.Diagnostics;
using Imagine.Interface.Framework;
using Debug = UnityEngine.Debug;

/// <summary>
/// Discards every call, including ForceLogToEngine, so errors logged through it, such as
/// AudioSourceManager's, leave no trace.
/// </summary>
public class NoopLogger : ILogger
{
    public NoopLogger()
    {
    }

    /// <summary>
    /// The exception is neither logged nor rethrown, so the caller carries on.
    /// </summary>
    public void Exception(Exception exception)
    {        
    }

    public void Error(string message)
    {  
    }

    /// <summary>
    /// The arguments are never formatted, so a format string that does not match them raises no
    /// error here.
    /// </summary>
    public void ErrorFormat(string message, params object[] args)
    {
    }

    public void Warning(string message)
    {
    }

    public void WarnFormat(string message, params object[] args)
    {
    }

    public void Info(string message)
    {
    }

    public void InfoFormat(string message, params object[] args)
    {
    }

    public void Debug(string message)
    {
    }

    public void DebugFormat(string message, params object[] args)
    {
    }

    public void ForceLogToEngine(LogLevel logLevel, string message)
    {
    }
}
