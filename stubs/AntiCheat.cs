// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredPrefs keeps its
// values as given in one plain JSON file, persistentDataPath/ObscuredPrefs.json, and ObscuredLong
// is a plain long. Nothing is obscured or decoded.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredLong
    {
        long value;
        ObscuredLong(long value) { this.value = value; }
        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.value; }
        public override string ToString() { return value.ToString(); }
    }

    public static class ObscuredPrefs
    {
        static string loadedPath;
        static Dictionary<string, string> prefDictionary;

        // Read again when persistentDataPath points elsewhere.
        static Dictionary<string, string> prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "ObscuredPrefs.json");
                if (path != loadedPath)
                {
                    loadedPath = path;
                    prefDictionary = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return prefDictionary;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value.ToString(); }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out string value) ? value : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }

        public static void Save()
        {
            string json = JsonSerializer.Serialize(prefs, new JsonSerializerOptions { WriteIndented = true });
            Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
            File.WriteAllText(loadedPath, json);
        }
    }
}
