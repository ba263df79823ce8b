// Stand-in for the game engine's Debug (written from the callers): messages go to standard error
// and to the callbacks registered with Application.RegisterLogCallback.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public sealed class Debug
    {

        public static void Log(object message)
        {
            Write(LogType.Log, message, null);
        }

        public static void Log(object message, Object context)
        {
            // The context argument is ignored in this stub; in Unity it links the console entry to
            // that object.
            Write(LogType.Log, message, null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, null);
        }

        public static void LogException(Exception exception)
        {
            string message = exception.GetType().Name + ": " + exception.Message;
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                message += " ---> " + inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace;
            }
            Write(LogType.Exception, message, exception.StackTrace);
        }

        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            string trace = stackTrace ?? (Application.HasLogHandler ? Environment.StackTrace : string.Empty);
            string prefix = type == LogType.Log ? string.Empty : type.ToString() + ": ";
            Console.Error.WriteLine(prefix + text);
            if (type == LogType.Exception && stackTrace != null)
            {
                Console.Error.WriteLine(stackTrace);
            }
            Input.NoteLog(text);
            Application.RaiseLog(text, trace, type);
        }
    }
}
