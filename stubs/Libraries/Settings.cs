// Stand-in for Plugin.Settings: a key/value store kept for the process, like the phone's
// preferences.
using System.Collections.Concurrent;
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
            /// <summary>
            /// Values live only in this process's memory, unlike Plugin.Settings, which keeps them
            /// in the platform's preferences across app restarts.
            /// </summary>
            private readonly ConcurrentDictionary<string, object> values = new ConcurrentDictionary<string, object>();

            public T GetValueOrDefault<T>(string key, T defaultValue) => values.TryGetValue(key, out var value) ? (T)value : defaultValue;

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
