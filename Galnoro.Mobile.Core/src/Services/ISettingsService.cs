/*
 * Keeps settings under string keys. Helpers write strings, JSON objects and dates, and read values
 * back as strings, booleans, dates, integers or a generic type.
 */
using System;

namespace Galnoro.Mobile.Core.Services
{
    public interface ISettingsService
    {
        void AddItem(string key, string value);

        void AddJsonItem(string key, object value);

        void AddDateTime(string key, DateTime value);

        string GetItem(string key);

        bool GetBoolean(string key);

        DateTime? GetDateTime(string key);

        int GetInt32(string key);

        Int16 GetInt16(string key);

        T GetItem<T>(string key);

        void RemoveItem(string key);
    }
}
