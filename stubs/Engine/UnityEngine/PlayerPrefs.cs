// Stand-in for UnityEngine.PlayerPrefs: kept as JSON in <persistentDataPath>/playerprefs.json, read on
// first use after a reset and written on each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_prefs;

        static PlayerPrefs()
        {
            EngineLoop.OnReset += () => s_prefs = null;
        }

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        // Ints are kept as long and floats as double, which is how they come back from the JSON.
        static Dictionary<string, object> Prefs => s_prefs ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath),
                new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
            : new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs));

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }
    }
}
