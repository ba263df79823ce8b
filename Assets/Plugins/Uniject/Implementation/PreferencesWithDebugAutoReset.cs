/*
 * Wraps an IPreferences and passes every call through, except that the "DebugLogging" flag is
 * time-limited. Turning the flag on stamps "DebugSetDate" with the current time as text. Reading
 * the flag after more than 14 days switches it off in the wrapped store before the value is
 * returned.
 */
using System;
using Imagine.Interface.Primitives;
using UnityEngine;


namespace Assets.Plugins.Uniject.Implementation
{
    public class PreferencesWithDebugAutoReset : IPreferences
    {
        public PreferencesWithDebugAutoReset(IPreferences preferences, IDateTime dateTime)
        {
            _preferences = preferences;
            _dateTime = dateTime;
        }

        /// <summary>
        /// Compared with fractional TotalDays, so 14 days and one hour already counts as expired.
        /// </summary>
        private const int MaxAllowedDebugDays = 14;
        private readonly IPreferences _preferences;
        private readonly IDateTime _dateTime;

        public void SetString(string key, string value)
        {
            _preferences.SetString(key, value);
        }

        public void SetFloat(string key, float value)
        {
            _preferences.SetFloat(key, value);
        }

        public void SetInt(string key, int value)
        {
            _preferences.SetInt(key, value);
        }

        public void SetBoolean(string key, bool value)
        {
            // Only writes of true stamp the date, so turning debug logging on again restarts the
            // 14 days. Turning it off leaves the old stamp in place.
            if (key == "DebugLogging" && value) // turn debug logging on
            {
                this._preferences.SetString("DebugSetDate", this._dateTime.Now.ToString());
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
            if (key == "DebugLogging")
            {
                var debugSetDateString = this._preferences.GetString("DebugSetDate");
                DateTime debugSetDate;
                // A missing or unparsable stamp skips the check, so the flag keeps whatever value
                // is stored.
                if (DateTime.TryParse(debugSetDateString, out debugSetDate))
                {
                    var ts = TimeSpan.FromTicks(this._dateTime.Now.Ticks - debugSetDate.Ticks);
                    if (ts.TotalDays > MaxAllowedDebugDays)
                    {
                        // This writes to the wrapped store directly, bypassing this class's
                        // SetBoolean, so the stamp is left alone. The read below then returns
                        // false. Example: a stamp 15 days and 2 hours old gives TotalDays of about
                        // 15.08, which is above 14.
                        this._preferences.SetBoolean("DebugLogging", false); // Turn off
                    }
                }
            }
            return _preferences.GetBoolean(key);
        }

        public void DeleteKey(string key)
        {
            _preferences.DeleteKey(key);
        }

        public bool HasKey(string key)
        {
            return _preferences.HasKey(key);
        }
    }
}
