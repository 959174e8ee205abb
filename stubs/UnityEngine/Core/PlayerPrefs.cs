// Stand-in for the Unity engine (headless): PlayerPrefs kept in a JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store s_Store;
        static readonly object s_Lock = new object();

        /// <summary>
        /// Prefs are kept in a JSON file under Application.persistentDataPath and reach disk only
        /// when Save is called. Unity keeps them in platform storage, such as the registry on
        /// Windows, and also writes them when the application quits.
        /// </summary>
        public static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (s_Store != null) return s_Store;
                try { s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null; }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message); }
                return s_Store ??= new Store();
            }
        }
        internal static void ClearCache() { lock (s_Lock) s_Store = null; }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { lock (s_Lock) return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { lock (s_Lock) Data.strings[key] = value; }
        public static bool HasKey(string key) { lock (s_Lock) { var d = Data; return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key); } }
        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Store == null) return;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Store, new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }
}
