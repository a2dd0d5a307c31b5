// Stand-in for the Xam.Plugins.Settings package: CrossSettings.Current, an ISettings store of
// key/value pairs (string, int, bool as the app uses them), one JSON property per key in
// <data folder>/settings.json, written on every change so values survive restarts.
// The data folder is env var APPDASHBOARD_DATA, else LocalApplicationData/AppDashBoard.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, bool value);
        void Remove(string key);
        void Clear();
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static JsonFileSettings _current;

        /// <summary>The settings of the app, kept in its data folder.</summary>
        public static ISettings Current
        {
            get
            {
                var path = Path.Combine(DataFolder(), "settings.json");
                var current = _current;
                if (current == null || current.Path != path)
                    _current = current = new JsonFileSettings(path);
                return current;
            }
        }

        private static string DataFolder()
        {
            var dir = Environment.GetEnvironmentVariable("APPDASHBOARD_DATA");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppDashBoard");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    internal sealed class JsonFileSettings : ISettings
    {
        public readonly string Path;
        private readonly JObject _values;

        public JsonFileSettings(string path)
        {
            Path = path;
            _values = new JObject();
            if (File.Exists(path))
            {
                // Dates stay text, so a stored string reads back exactly as written.
                using var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None };
                _values = JObject.Load(reader);
            }
        }

        private T Get<T>(string key, T defaultValue)
        {
            lock (_values)
            {
                var token = _values[key];
                return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
            }
        }

        /// <summary>Stores the value (null removes the key) and saves the file.</summary>
        private bool Set(string key, object value)
        {
            lock (_values)
            {
                if (value == null)
                    _values.Remove(key);
                else
                    _values[key] = JToken.FromObject(value);
                Save();
            }
            return true;
        }

        private void Save()
        {
            var temp = Path + ".tmp";
            File.WriteAllText(temp, _values.ToString(Formatting.Indented));
            File.Move(temp, Path, true);
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);
        public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue);
        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue);
        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, int value) => Set(key, value);
        public bool AddOrUpdateValue(string key, bool value) => Set(key, value);

        public void Remove(string key) => Set(key, null);

        public void Clear()
        {
            lock (_values)
            {
                _values.RemoveAll();
                Save();
            }
        }
    }
}
