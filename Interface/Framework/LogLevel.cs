namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Logging levels, ordered from most to least severe: a logger with a threshold drops
    /// levels greater than it. Warning is the same level as Warn. Exception and Sessions come
    /// after All, so they pass any threshold check that forces them to the engine.
    /// </summary>
    public enum LogLevel
    {
        Fatal = 1,
        Error = 2,
        Warn = 3,
        Warning = Warn,
        Info = 4,
        Debug = 5,
        Trace = 6,
        All = 7,
        Exception = 8,
        Sessions = 9
    }
}
