namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Puts the level of a message in front of it, e.g. "[Warn] message".
    /// </summary>
    public class SeverityAppendingLogTransformer : ILogTransformer
    {
        public string Transform(LogLevel logLevel, string message)
        {
            return "[" + logLevel + "] " + message;
        }
    }
}
