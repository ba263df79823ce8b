namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Rewrites a log message before it is written, for example to add context to it.
    /// </summary>
    public interface ILogTransformer
    {
        string Transform(LogLevel logLevel, string message);
    }
}
