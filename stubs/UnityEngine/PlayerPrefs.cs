// Part of the plain stand-in for the Unity engine: PlayerPrefs, kept in UnityHost.DataFolder/PlayerPrefs.json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // key -> [type letter (i, f, s), value as invariant text]
        static Dictionary<string, string[]> s_Values;
        static string s_File;

        static string File => Path.Combine(UnityHost.DataFolder, "PlayerPrefs.json");

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (s_Values == null || s_File != File)
                {
                    s_File = File;
                    s_Values = System.IO.File.Exists(s_File)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(System.IO.File.ReadAllText(s_File))
                        : new Dictionary<string, string[]>();
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value);

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, "i") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, "f") is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s") ?? defaultValue;
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(UnityHost.DataFolder);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }

        // A key stored with another type reads as missing, as in Unity.
        static string Get(string key, string type)
        {
            return Values.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;
        }

        static void Set(string key, string type, string value)
        {
            Values[key] = new[] { type, value };
            // Each set, and each delete that removes a key, writes the whole file at once, unlike
            // Unity, which keeps changes in memory until Save is called or the app quits.
            Save();
        }

        // Forget the cache (the folder may change); the file stays.
        internal static void Unload()
        {
            s_Values = null;
        }
    }
}
