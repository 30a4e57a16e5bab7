// Stands in for Anti-Cheat Toolkit's ObscuredPrefs: keys and values are kept, unencrypted, in one file,
// prefs.json, in Application.persistentDataPath, read on every call (so a new data folder starts afresh).
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        /// <summary>
        /// Does nothing here, as values are stored unencrypted; the real ObscuredPrefs encrypts
        /// stored values with this key.
        /// </summary>
        public static void SetNewCryptoKey(string newKey) { }

        public static bool HasKey(string key) { return Prefs()[key] != null; }

        public static string GetString(string key, string defaultValue)
        {
            JToken t = Prefs()[key];
            return t != null && t.Type == JTokenType.String ? (string)t : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value); }

        public static float GetFloat(string key, float defaultValue)
        {
            JToken t = Prefs()[key];
            return t != null && (t.Type == JTokenType.Float || t.Type == JTokenType.Integer) ? (float)t : defaultValue;
        }

        public static void SetFloat(string key, float value) { Set(key, value); }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            JToken t = Prefs()[key];
            return t != null && t.Type == JTokenType.Boolean ? (bool)t : defaultValue;
        }

        public static void SetBool(string key, bool value) { Set(key, value); }

        static string FilePath() { return Path.Combine(Application.persistentDataPath, "prefs.json"); }

        static JObject Prefs()
        {
            string path = FilePath();
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        static void Set(string key, JToken value)
        {
            JObject prefs = Prefs();
            prefs[key] = value;
            string path = FilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, prefs.ToString());
        }
    }
}
