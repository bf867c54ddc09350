using System;
using System.Globalization;
using UnityEngine;

namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// The client's saved settings and progress, kept in PlayerPrefs. Every value is kept as text,
    /// so a key written as one number type reads back as another (the level is written as Int64 and
    /// read as Int32). A missing key, or text that is not a number, gives the default.
    /// </summary>
    public static class LocalStorage
    {
        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
        }

        public static void SetString(string key, string value, bool flush = false)
        {
            PlayerPrefs.SetString(key, value);
            if (flush)
            {
                Flush();
            }
        }

        public static int GetInt32(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetInt32(string key, int value, bool flush = false)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture), flush);
        }

        public static long GetInt64(string key, long defaultValue = 0)
        {
            long value;
            return long.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetInt64(string key, long value, bool flush = false)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture), flush);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            float value;
            return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value, bool flush = false)
        {
            SetString(key, value.ToString("R", CultureInfo.InvariantCulture), flush);
        }

        /// <summary>
        /// Writes what was set to the store now rather than later.
        /// </summary>
        public static void Flush()
        {
            PlayerPrefs.Save();
        }
    }
}
