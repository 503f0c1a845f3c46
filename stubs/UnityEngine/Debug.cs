// Stand-in for UnityEngine.Debug: thread-safe logging to standard output with the level; drawing is a no-op.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Prints each message as one "[level] text" line to standard output under a lock; unlike
    /// Unity, the context object is ignored and DrawLine draws nothing.
    /// </summary>
    public static class Debug
    {
        static readonly object s_lock = new object();
        static void Write(string level, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_lock) Console.Out.WriteLine("[" + level + "] " + text);
        }
        public static void Log(object message) { Write("Log", message, null); }
        public static void Log(object message, Object context) { Write("Log", message, context); }
        public static void LogWarning(object message) { Write("Warning", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
        public static void LogError(object message) { Write("Error", message, null); }
        public static void LogError(object message, Object context) { Write("Error", message, context); }
        public static void LogException(Exception exception) { Write("Exception", exception, null); }
        public static void LogException(Exception exception, Object context) { Write("Exception", exception, context); }
        public static void Assert(bool condition) { if (!condition) Write("Assert", "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assert", message, null); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
