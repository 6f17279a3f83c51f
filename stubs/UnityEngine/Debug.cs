// Stand-in for UnityEngine.Debug (to the console, thread-safe) and LogType; messages also reach
// Application.logMessageReceived, as in Unity.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        /// <summary>
        /// Unity's LogType also has Assert = 1, which this stub leaves out.
        /// </summary>
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        private static readonly object s_lock = new object();

        public static bool isDebugBuild
        {
            // This stub always returns false; Unity returns true in the Editor and in development
            // builds.
            get { return false; }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, ToText(message), "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, ToText(message), "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, ToText(message), "");
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args), "");
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(LogType type, string text, string stackTrace)
        {
            lock (s_lock)
            {
                string prefix = type == LogType.Log ? "" : "[" + type + "] ";
                Console.WriteLine(prefix + text);
                if (type == LogType.Exception && stackTrace.Length > 0)
                {
                    Console.WriteLine(stackTrace);
                }
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
