/*
 * An IPreferences decorator that writes a debug log line for each write that changes a stored
 * value and for every delete; reads pass straight through. Each setter first reads the current
 * value through its own getter, so whether a write counts as a change depends on what the wrapped
 * store returns for a missing key. Values of keys containing "password" are masked in the log.
 */
using System;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;


namespace Uniject.Impl
{
    public class PreferenceChangeLogger : IPreferences
    {
        private readonly IPreferences _preferences;
        private readonly ILogger _logger;

        public PreferenceChangeLogger(IPreferences preferences, ILogger logger)
        {
            _preferences = preferences;
            _logger = logger;
        }

        public void SetString(string key, string value)
        {
            var currentValue = GetString(key);
            // The write below is always forwarded, even when nothing is logged. Example: setting
            // "ProxyPassword" to a new value logs "Setting ProxyPassword to '****'".
            if (currentValue != value)
            {
                _logger.DebugFormat("Setting {0} to '{1}'", key, IsSecret(key) ? "****" : value);
            }
            _preferences.SetString(key, value);
        }

        public void SetFloat(string key, float value)
        {
            var currentValue = GetFloat(key);
            // Exact float comparison, so any difference in the stored value, however small, is
            // logged.
            if (currentValue != value)
            {
                _logger.DebugFormat("Setting {0} to '{1}'", key, value);
            }
            _preferences.SetFloat(key, value);
        }

        public void SetInt(string key, int value)
        {
            var currentValue = GetInt(key);
            if (currentValue != value)
            {
                _logger.DebugFormat("Setting {0} to '{1}'", key, value);
            }
            _preferences.SetInt(key, value);
        }

        public void SetBoolean(string key, bool value)
        {
            var currentValue = GetBoolean(key);
            if (currentValue != value)
            {
                _logger.DebugFormat("Setting {0} to '{1}'", key, value);
            }
            _preferences.SetBoolean(key, value);
        }

        public string GetString(string key)
        {
            return _preferences.GetString(key);
        }

        public float GetFloat(string key)
        {
            return _preferences.GetFloat(key);
        }

        public int GetInt(string key)
        {
            return _preferences.GetInt(key);
        }

        public bool GetBoolean(string key)
        {
            return _preferences.GetBoolean(key);
        }

        public void DeleteKey(string key)
        {
            // Logged every time, even when the key does not exist.
            _logger.DebugFormat("Deleting key: {0}", key);
            _preferences.DeleteKey(key);
        }

        public bool HasKey(string key)
        {
            return _preferences.HasKey(key);
        }

        private static bool IsSecret(string key)
        {
            // A case-insensitive substring match, so "ProxyPassword" and "PASSWORD2" are masked,
            // while "studentpwd" is not. A null key counts as not secret.
            return key != null && key.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
