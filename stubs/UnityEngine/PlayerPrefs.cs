// Stand-in for the Unity engine's PlayerPrefs (not the engine): typed values kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // key -> { type letter (i, f, s), value as text }
        private static Dictionary<string, string[]> kValues;
        private static string kLoadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string[]> Values
        {
            get
            {
                if (kValues == null || kLoadedFrom != Application.persistentDataPath)
                {
                    kLoadedFrom = Application.persistentDataPath;
                    kValues = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string[]>();
                }
                return kValues;
            }
        }

        // Forgets what was read, so the next use reads the file again.
        internal static void Unload()
        {
            kValues = null;
        }

        private static string Get(string key, string type)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "i");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, "f");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s") ?? defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = new string[] { "i", value.ToString(CultureInfo.InvariantCulture) };
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = new string[] { "f", value.ToString("R", CultureInfo.InvariantCulture) };
        }

        public static void SetString(string key, string value)
        {
            Values[key] = new string[] { "s", value };
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        /// <summary>
        /// Values reach the file only when Save is called; Unity also writes them when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            if (Application.persistentDataPath != "")
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            }
        }
    }
}
