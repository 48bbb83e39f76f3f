// Stand-in for UnityEngine.Debug: the log goes to standard error, so standard output keeps the host's answers.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
        /// <summary>Editor-only drawing: nothing here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        static void Write(string level, object message) => Console.Error.WriteLine(level + message);
    }
}
