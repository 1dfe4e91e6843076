/*
 * Stores values in the platform settings through CrossSettings, always as strings. Typed getters
 * parse that string and fall back to a default when the key is missing or the text does not parse.
 * Objects go in and out as JSON, and dates as round-trip text.
 */
using System;
using Galnoro.Mobile.Core.Services;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Galnoro.Mobile.Core.Infraestructure
{
    /// <summary>
    /// Keeps every item as a string in the platform's settings; typed items are parsed on read.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        private static ISettings Settings => CrossSettings.Current;

        public void AddItem(string key, string value) => Settings.AddOrUpdateValue(key, value);

        public void AddJsonItem(string key, object value) => AddItem(key, JsonConvert.SerializeObject(value));

        /// <summary>
        /// The "o" form pairs with RoundtripKind in GetDateTime, so the stored Kind, such as UTC,
        /// comes back intact.
        /// </summary>
        public void AddDateTime(string key, DateTime value) => AddItem(key, value.ToString("o"));

        /// <summary>
        /// A missing key reads as an empty string, which each typed getter below treats as absent.
        /// </summary>
        public string GetItem(string key) => Settings.GetValueOrDefault(key, string.Empty);

        /// <summary>
        /// A missing or unparsable value reads as false.
        /// </summary>
        public bool GetBoolean(string key) => bool.TryParse(GetItem(key), out var value) && value;

        public DateTime? GetDateTime(string key)
            => DateTime.TryParse(GetItem(key), null, System.Globalization.DateTimeStyles.RoundtripKind, out var value) ? value : (DateTime?)null;

        /// <summary>
        /// A missing value reads as 0, the same as a stored 0.
        /// </summary>
        public int GetInt32(string key) => int.TryParse(GetItem(key), out var value) ? value : 0;

        public short GetInt16(string key) => short.TryParse(GetItem(key), out var value) ? value : (short)0;

        public T GetItem<T>(string key)
        {
            var json = GetItem(key);
            // Storing null through AddJsonItem writes "null", which reads back as default(T).
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        public void RemoveItem(string key) => Settings.Remove(key);
    }
}
