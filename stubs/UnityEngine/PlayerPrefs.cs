// Stand-in for the game engine: the player preferences, kept in a file under
// Application.persistentDataPath and written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Stored
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                Stored stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(FilePath)) ?? new Stored();
                foreach (KeyValuePair<string, int> pair in stored.Ints) values[pair.Key] = pair.Value;
                foreach (KeyValuePair<string, float> pair in stored.Floats) values[pair.Key] = pair.Value;
                foreach (KeyValuePair<string, string> pair in stored.Strings) values[pair.Key] = pair.Value;
                return values;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        /// <summary>
        /// Each change is written to the file at once, unlike Unity, which keeps changes in memory
        /// until Save or application quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            var stored = new Stored();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                if (pair.Value is int i) stored.Ints[pair.Key] = i;
                else if (pair.Value is float f) stored.Floats[pair.Key] = f;
                else stored.Strings[pair.Key] = (string)pair.Value;
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored));
        }

        // Forgets what is kept in memory (EngineLoop.Reset); the file is left as it is.
        internal static void Clear() => values = new Dictionary<string, object>();
    }
}
