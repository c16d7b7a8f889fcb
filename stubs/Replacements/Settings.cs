// Replacement for the Xam.Plugins.Settings package (not served here): CrossSettings.Current with
// the members the app's Helpers.Settings calls, keeping the values in a file in the user's
// application-data folder, as the phone keeps an app's preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> current = new Lazy<ISettings>(() => new FileSettings());

        public static ISettings Current { get { return current.Value; } }
    }

    /// <summary>
    /// One "key=value" line a setting, written through on every change.
    /// </summary>
    class FileSettings : ISettings
    {
        readonly object locker = new object();
        readonly string path;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public FileSettings()
        {
            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Plugin.Settings", "settings.txt");
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    int split = line.IndexOf('=');
                    if (split > 0)
                        values[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (locker)
            {
                string text;
                if (!values.TryGetValue(key, out text))
                    return defaultValue;
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (locker)
            {
                string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                string old;
                if (values.TryGetValue(key, out old) && old == text)
                    return false;
                values[key] = text;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var lines = new List<string>();
                foreach (var pair in values)
                    lines.Add(pair.Key + "=" + pair.Value);
                File.WriteAllLines(path, lines);
                return true;
            }
        }
    }
}
