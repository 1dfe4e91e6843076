// Stand-in for Plugin.Settings: a key/value store kept for the process, like the phone's
// preferences.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);

        bool AddOrUpdateValue<T>(string key, T value);

        void Remove(string key);

        void Clear();
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new MemorySettings();

        private class MemorySettings : ISettings
        {
            private readonly ConcurrentDictionary<string, object> values = new ConcurrentDictionary<string, object>();

            /// <summary>
            /// A value stored under another type is converted, as the phone's preferences read it.
            /// </summary>
            public T GetValueOrDefault<T>(string key, T defaultValue)
            {
                if (!values.TryGetValue(key, out var value))
                    return defaultValue;
                return value is T typed ? typed : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                values[key] = value;
                return true;
            }

            public void Remove(string key) => values.TryRemove(key, out _);

            public void Clear() => values.Clear();
        }
    }
}
