// Plain stand-in of Unity's PlayerPrefs: keys kept in one JSON file, written on every change.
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
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
        }

        static Store s_store;
        static string s_path;

        /// <summary>Reads the file (null: env PLAYERPREFS_PATH, else "PlayerPrefs.json" in the working folder).</summary>
        internal static void Load(string path)
        {
            if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            s_path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "PlayerPrefs.json" : path);
            s_store = new Store();
            if (!File.Exists(s_path)) return;
            try { s_store = JsonSerializer.Deserialize<Store>(File.ReadAllText(s_path)) ?? new Store(); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message); }
        }

        static Store Data
        {
            get
            {
                if (s_store == null) Load(null);
                return s_store;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.Strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Data.Ints.Remove(key);
            Data.Strings[key] = value ?? "";
            // Every change is written to the file at once. Unity keeps changes in memory until
            // Save or a clean quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.Ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data.Strings.Remove(key);
            Data.Ints[key] = value;
            Save();
        }

        public static bool HasKey(string key) { return Data.Strings.ContainsKey(key) || Data.Ints.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Data.Strings.Remove(key) | Data.Ints.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            s_store = new Store();
            Save();
        }

        public static void Save()
        {
            Store data = Data;
            string dir = Path.GetDirectoryName(s_path);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(s_path, JsonSerializer.Serialize(data));
        }
    }
}
