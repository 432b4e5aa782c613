// Stand-in for UnityEngine.PlayerPrefs: a key/value file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are kept as "i:5", "f:1.5" or "s:text" so each key keeps its type.
        static Dictionary<string, string> data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string> Data => data ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        static string Get(string key, char kind) => Data.TryGetValue(key, out string v) && v[0] == kind ? v.Substring(2) : null;

        static void Set(string key, char kind, string value)
        {
            Data[key] = kind + ":" + value;
            // Every set writes the whole file straight away here, while Unity keeps changes in
            // memory until Save or application quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
            => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f)
            => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));

        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));

        public static void SetString(string key, string value) => Set(key, 's', value);

        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Data.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        internal static void Reset()
        {
            data = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                File.Delete(FilePath);
        }
    }
}
