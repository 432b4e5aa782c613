// Stand-in for Firebase Remote Config: there is no server, so the defaults are the values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        internal ConfigValue(string value)
        {
            StringValue = value;
        }

        /// <summary>The value as text (numbers in invariant culture); "" for an unknown key.</summary>
        public string StringValue { get; }
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> defaults = new Dictionary<string, string>();
        static readonly List<string> logged = new List<string>();

        /// <summary>Every printed line so far, e.g. "[RemoteConfig] SetDefaults 16 keys".</summary>
        public static IReadOnlyList<string> Logged
        {
            get { lock (logged) { return logged.ToArray(); } }
        }

        public static void Reset()
        {
            defaults = new Dictionary<string, string>();
            lock (logged)
            {
                logged.Clear();
            }
        }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            Dictionary<string, string> copy = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                copy[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture) ?? "";
            }
            defaults = copy;
            Log("SetDefaults " + copy.Count + " keys");
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            Log("FetchAsync: no server, nothing fetched");
            return Task.CompletedTask;
        }

        /// <summary>Nothing was fetched, so nothing is activated: false, and the defaults stay.</summary>
        public static bool ActivateFetched()
        {
            Log("ActivateFetched -> False");
            return false;
        }

        public static ConfigValue GetValue(string key)
        {
            string value;
            return new ConfigValue(defaults.TryGetValue(key, out value) ? value : "");
        }

        static void Log(string text)
        {
            string line = "[RemoteConfig] " + text;
            lock (logged)
            {
                logged.Add(line);
            }
            Console.WriteLine(line);
        }
    }
}
