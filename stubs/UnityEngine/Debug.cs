// Stand-in for UnityEngine.Debug: every log line goes to stdout (safe from any thread).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));

        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));

        public static void LogException(Exception exception)
            => Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);

        static string Text(object message) => message?.ToString() ?? "Null";
    }
}
