// Stand-in for the Plugin.Settings package (Xam.Plugins.Settings): string and int values kept in a
// JSON file (norvezo.settings.json) in $NORVEZO_HOME, else the personal folder, so a session survives
// a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        int GetValueOrDefault(string key, int defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool AddOrUpdateValue(string key, int value);
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    /// <summary>
    /// Reads the file on every get and rewrites it on every change, so a changed NORVEZO_HOME or a
    /// second instance sees the current values.
    /// </summary>
    internal sealed class FileSettings : ISettings
    {
        private const string FileName = "norvezo.settings.json";
        private readonly object sync = new object();

        internal static string FilePath
        {
            get
            {
                // Values go to a JSON file picked here, not to the platform preference store that
                // the real plugin uses.
                var folder = Environment.GetEnvironmentVariable("NORVEZO_HOME");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                }
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Directory.GetCurrentDirectory();
                }
                return Path.Combine(folder, FileName);
            }
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (sync)
            {
                return Load().TryGetValue(key, out var value) && value != null ? value : defaultValue;
            }
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            lock (sync)
            {
                // Ints are stored as invariant-culture text, so a stored value that does not parse
                // as an integer gives the default.
                return Load().TryGetValue(key, out var value)
                    && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)
                    ? number
                    : defaultValue;
            }
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (sync)
            {
                var values = Load();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                Save(values);
                return true;
            }
        }

        public bool AddOrUpdateValue(string key, int value)
        {
            return AddOrUpdateValue(key, value.ToString(CultureInfo.InvariantCulture));
        }

        private static Dictionary<string, string> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            try
            {
                // A malformed file reads as empty, so every get returns its default and the next
                // write replaces the file.
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                    ?? new Dictionary<string, string>();
            }
            catch (JsonException)
            {
                return new Dictionary<string, string>();
            }
        }

        private static void Save(Dictionary<string, string> values)
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var temp = path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(values, Formatting.Indented));
            File.Move(temp, path, true);
        }
    }
}
