using UnityEngine;

namespace BRIREREL.Foundations
{
    /// <summary>
    /// Writes log lines through UnityEngine.Debug. The first argument of the two-argument forms is
    /// a tag (a string such as "log_ver1.0", or an enum) that is written in brackets before the text.
    /// </summary>
    public static class Debuger
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void Log(object tag, params object[] messages)
        {
            Debug.Log(Compose(tag, messages));
        }

        public static void LogFormat(object tag, string format, params object[] args)
        {
            Debug.Log(Compose(tag, new object[] { string.Format(format, args) }));
        }

        public static void Warning(object message)
        {
            Debug.LogWarning(message);
        }

        public static void Warning(object tag, params object[] messages)
        {
            Debug.LogWarning(Compose(tag, messages));
        }

        public static void Error(object message)
        {
            Debug.LogError(message);
        }

        public static void Error(object tag, params object[] messages)
        {
            Debug.LogError(Compose(tag, messages));
        }

        private static string Compose(object tag, object[] messages)
        {
            return "[" + tag + "] " + string.Concat(messages);
        }
    }
}
