// Stand-in for the game engine's PlayerPrefs (written from the callers): keys and values are kept in
// a file (PlayerPrefs.txt in Application.persistentDataPath), written by Save and when the program quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{

    public sealed class PlayerPrefs
    {
        /// <summary>
        /// Unlike Unity, which keeps prefs in a platform-specific store, this stub holds them in
        /// this dictionary. It is filled on first access from PlayerPrefs.txt in persistentDataPath
        /// and written back only by Save. Each tab-separated line holds an escaped key, a type
        /// letter i, f or s, and an escaped value. Lines with any other number of parts are
        /// skipped.
        /// </summary>
        private static Dictionary<string, object> s_values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            // key <tab> type <tab> value (key and value escaped)
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            string key = Uri.UnescapeDataString(parts[0]);
                            string value = Uri.UnescapeDataString(parts[2]);
                            switch (parts[1])
                            {
                                case "i":
                                    s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                                    break;
                                case "f":
                                    s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                                    break;
                                default:
                                    s_values[key] = value;
                                    break;
                            }
                        }
                    }
                }
                return s_values;
            }
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void Save()
        {
            if (s_values == null)
            {
                return;
            }
            var sb = new StringBuilder();
            foreach (var pair in s_values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float
                    ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(type).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }
    }
}
