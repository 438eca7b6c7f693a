// Stand-in for the PreviewLabs PlayerPrefs plug-in: strings and floats by key, kept in PlayerPrefs.json under
// Application.persistentDataPath, read when first used there and written by Flush.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        static string ms_File;
        static Dictionary<string, object> ms_Values;

        // The prefs of the current persistent data path, loaded from its file the first time.
        static Dictionary<string, object> Load()
        {
            string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (file != ms_File)
            {
                ms_File = file;
                ms_Values = new Dictionary<string, object>();
                if (File.Exists(file))
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            ms_Values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetSingle() : p.Value.GetString();
            }
            return ms_Values;
        }

        /// <summary>Runs the callback once the prefs have loaded.</summary>
        public static void ExecuteAfterLoad(Action callback)
        {
            Load();
            callback();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Load().TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value) { Load()[key] = value; }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Load().TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        }

        public static void SetFloat(string key, float value) { Load()[key] = value; }

        public static void Flush()
        {
            Dictionary<string, object> values = Load();
            File.WriteAllText(ms_File, JsonSerializer.Serialize(values));
        }
    }
}
