/*
 * Stores and reads preferences through Unity PlayerPrefs, saving after each change. Reads fall
 * back to a per-key default from PreferenceKeys, passing an empty string, 0, −1 or false as the
 * fallback for that lookup.
 */
using System;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityPreferences : IPreferences
    {
        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public void SetBoolean(string key, bool value)
        {
            // Booleans are stored as ints: true becomes 1 and false becomes 0.
            PlayerPrefs.SetInt(key, Convert.ToInt16(value));
            PlayerPrefs.Save();
        }

        public string GetString(string key)
        {
            // The unboxing cast throws InvalidCastException if the returned default is not exactly
            // this type; the same holds in the other getters.
            var internalDefault = (string)PreferenceKeys.GetDefault(key, string.Empty);
            return PlayerPrefs.GetString(key, internalDefault);
        }

        public float GetFloat(string key)
        {
            var internalDefault = (float)PreferenceKeys.GetDefault(key, 0f);
            return PlayerPrefs.GetFloat(key, internalDefault);
        }

        public int GetInt(string key)
        {
            var internalDefault = (int)PreferenceKeys.GetDefault(key, -1);
            return PlayerPrefs.GetInt(key, internalDefault);
        }

        public bool GetBoolean(string key)
        {
            var internalDefault = (bool)PreferenceKeys.GetDefault(key, false);
            // Any nonzero stored int reads as true.
            return (PlayerPrefs.GetInt(key, internalDefault ? 1 : 0) != 0);
        }

        public void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.Save();
        }

        public bool HasKey(string key)
        {
            // Reports only stored keys; a key that has just a default returns false.
            return PlayerPrefs.HasKey(key);
        }
    }
}
