// Stand-in for the Unity engine's PlayerPrefs: keys kept in PlayerPrefs.json under
// Application.persistentDataPath, written at the end of a frame after a change, on Save and on Quit.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;
        private static string s_File;
        private static bool s_Dirty;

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

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) s_Dirty = true; }

        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue; }

        public static void SetString(string key, string value) { Values[key] = value ?? ""; s_Dirty = true; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static void Save()
        {
            var values = Values;
            File.WriteAllText(s_File, JsonSerializer.Serialize(values));
            s_Dirty = false;
        }

        internal static void Flush() { if (s_Dirty) Save(); }
    }
}
