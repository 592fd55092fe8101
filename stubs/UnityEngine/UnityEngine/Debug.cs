// Stand-in for UnityEngine.Debug: writes log lines to standard error and raises Application's log events.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object sLock = new object();

        public static void Log(object message)
        {
            // Log and LogWarning hand Application's log events an empty stack trace, while Unity
            // by default gives a script stack trace with these messages too.
            Write(message, LogType.Log, string.Empty);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(string.Format(format, args), LogType.Log, string.Empty);
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning, string.Empty);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error, Environment.StackTrace);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().FullName + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? string.Empty);
        }

        private static void Write(object message, LogType type, string stackTrace)
        {
            string condition = message == null ? "Null" : message.ToString();
            lock (sLock)
            {
                if (type == LogType.Log)
                {
                    Console.Error.WriteLine(condition);
                }
                else
                {
                    Console.Error.WriteLine(type + ": " + condition);
                }
                if (type == LogType.Exception)
                {
                    Console.Error.WriteLine(stackTrace);
                }
            }
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
