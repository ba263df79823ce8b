namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Static logging for code that has no ILogger at hand; messages go to the engine log.
    /// </summary>
    public static class Logger
    {
        public static void Debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void DebugFormat(string message, params object[] args)
        {
            UnityEngine.Debug.Log(string.Format(message, args));
        }
    }
}
