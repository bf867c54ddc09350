// Stand-in for the Unity engine's PlayerPrefs: keys kept in PlayerPrefs.json under
// Application.persistentDataPath, written at the end of a frame after a change, on Save and on Quit.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only string values are kept here; Unity's PlayerPrefs also has int and float getters and
    /// setters and DeleteKey.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;
        private static string s_File;
        private static bool s_Dirty;
        private static readonly object s_Lock = new object();

        private static Dictionary<string, string> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values == null || file != s_File)
                {
                    s_File = file;
                    s_Values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }

        public static string GetString(string key, string defaultValue = "") { lock (s_Lock) return Values.TryGetValue(key, out var v) ? v : defaultValue; }

        public static void SetString(string key, string value) { lock (s_Lock) { Values[key] = value ?? ""; s_Dirty = true; } }

        public static void Save()
        {
            lock (s_Lock)
            {
                var values = Values;
                File.WriteAllText(s_File, JsonSerializer.Serialize(values));
                s_Dirty = false;
            }
        }

        internal static void Flush() { lock (s_Lock) if (s_Dirty) Save(); }
    }
}
