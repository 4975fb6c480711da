// Stands in for the Unity engine: Debug writes to the console and to the log callback that was registered.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // A player as shipped: not a development build.
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Write(LogType.Log, message == null ? "Null" : message.ToString(), null); }
        /// <summary>
        /// The context object is dropped here, whereas Unity uses it to tie the message to that
        /// object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message == null ? "Null" : message.ToString(), null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, message == null ? "Null" : message.ToString(), null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }

        static void Write(LogType type, string message, string stack)
        {
            if (type == LogType.Log) Console.WriteLine(message);
            else Console.Error.WriteLine(type + ": " + message + (stack == null ? "" : Environment.NewLine + stack));
            LogCallback callback = Application._logCallback;
            if (callback != null) callback(message, stack ?? string.Empty, type);
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }
}
