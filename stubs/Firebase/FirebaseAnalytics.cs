// Stand-in for Firebase Analytics: each call prints one "[Analytics] ..." line and records it.
using System;
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        static readonly List<string> logged = new List<string>();

        /// <summary>Every printed line so far, e.g. "[Analytics] level_passed", "[Analytics] Level Second=12".</summary>
        public static IReadOnlyList<string> Logged
        {
            get { lock (logged) { return logged.ToArray(); } }
        }

        public static void Reset()
        {
            lock (logged)
            {
                logged.Clear();
            }
        }

        public static void LogEvent(string name)
        {
            Log(name);
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Log(name + " " + parameterName + "=" + parameterValue);
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Log("SetAnalyticsCollectionEnabled " + enabled);
        }

        public static void SetMinimumSessionDuration(TimeSpan timeSpan)
        {
            Log("SetMinimumSessionDuration " + timeSpan);
        }

        public static void SetSessionTimeoutDuration(TimeSpan timeSpan)
        {
            Log("SetSessionTimeoutDuration " + timeSpan);
        }

        // The game calls some of these from a worker thread (a Task continuation), hence the lock.
        static void Log(string text)
        {
            string line = "[Analytics] " + text;
            lock (logged)
            {
                logged.Add(line);
            }
            Console.WriteLine(line);
        }
    }
}
