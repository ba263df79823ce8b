/*
 * Applies query parameters from a launch URL to preferences and to a static table shared by all
 * instances, which GetString, GetBoolean and HasKey read back. Engine address and site code
 * exclude each other: either parameter deletes the other's preference, and a real change resets
 * the session data. A mediaserver parameter is normalized into a full URL, installed as the media
 * server override, and clears the chosen best server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Web;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;


namespace Uniject.Impl
{
    public class SetUrlParameterPreferences: IApplicationParameters, IUrlHandler
    {
        public SetUrlParameterPreferences(IPreferences preferences, ISessionData mediaServerInfo, IMediaServerChooser mediaServerChooser)
        {
            _preferences = preferences;
            _mediaServerInfo = mediaServerInfo;
            _mediaServerChooser = mediaServerChooser;
        }

        /// <summary>
        /// Values are stored as object: "debuglogging" holds a bool and every other key holds a
        /// string. Keys are case-sensitive, and "EngineAddress" is stored capitalized while the
        /// others are lower case.
        /// </summary>
        private static readonly Dictionary<string, object> SavedParameters = new Dictionary<string, object>();
        private readonly IPreferences _preferences;
        private readonly ISessionData _mediaServerInfo;
        private readonly IMediaServerChooser _mediaServerChooser;

        public void HandleUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("url cannot be empty or null.", url);
            }

            // new Uri throws UriFormatException for a malformed or relative URL.
            var url2 = new Uri(url);

            // These will have already been saved as LaunchParameters in the LaunchParameters plugin
            // But we need to make sure we override anything in the defaults or in the app.xml
            var dict = HttpUtility.ParseQueryString(url2.Query);
            // Presence alone turns debug logging on, so "?debuglogging=false" also enables it.
            if (dict.Keys.Contains("debuglogging"))
            {
                this._preferences.SetBoolean("DebugLogging", true);
                this.SetBoolean("debuglogging", true);
            }
                
            string value;
            if (dict.TryGetValue ("engineaddress", out value))
            {
                var prefEngineAddress = this._preferences.GetString("EngineAddress");
                // The comparison ignores case, so a value that differs only in letter case counts
                // as unchanged and skips the reset.
                if (!string.Equals (prefEngineAddress, value, StringComparison.CurrentCultureIgnoreCase))
                {
                    _preferences.SetString ("EngineAddress", value);
                    SetString ("EngineAddress", value);

                    // We want to reset the site detail once the engine address is set (that means we need to switch environments)
                    this._mediaServerInfo.Reset();
                }

                // Deleted even when the address is unchanged.
                this._preferences.DeleteKey("CloudSiteCode");
            }
                
            if (dict.TryGetValue ("alternateproduct", out value))
            {
                _preferences.SetString ("AlternateProduct", value);
                SetString ("alternateproduct", value);
            }

            if (dict.TryGetValue ("studentname", out value))
            {
                // Student name and password go only into the static table, never into preferences.
                SetString ("studentname", value);
            }

            if (dict.TryGetValue ("studentpwd", out value))
            {
                SetString ("studentpwd", value);
            }

            if (dict.TryGetValue ("sitecode", out value))
            {
                var prefCloudSiteCode = this._preferences.GetString("CloudSiteCode");
                if (!string.Equals (prefCloudSiteCode, value, StringComparison.CurrentCultureIgnoreCase))
                {
                    _preferences.SetString ("CloudSiteCode", value);
                    SetString ("sitecode", value);

                    // We want to reset the site detail once the site code is set (that means we need to switch environments)
                    this._mediaServerInfo.Reset();
                }

                // When both parameters are present, this block runs last, so the site code wins.
                // The engine block first deletes CloudSiteCode, so the site code then counts as
                // changed, is stored and triggers a reset, and EngineAddress is deleted here.
                this._preferences.DeleteKey("EngineAddress");
            }

            if (dict.TryGetValue("mediaserver", out value) && !string.IsNullOrEmpty(value))
            {
                var oldMediaServer = value.EndsWith("/") ? value : value + "/";
                oldMediaServer = oldMediaServer.ToLower().EndsWith("media/") ? oldMediaServer : oldMediaServer + "media/";
                if (!oldMediaServer.ToLower().StartsWith("http://") && !oldMediaServer.ToLower().StartsWith("https://"))
                {
                    oldMediaServer = url.ToLower().StartsWith("https://") ? "https://" + oldMediaServer : "http://" + oldMediaServer;
                }

                this._mediaServerInfo.MediaServerInfo.MediaServerOverride = oldMediaServer;
                // The media server info is reset and the chosen best server cleared, so the next
                // choice picks up the override.
                this._mediaServerInfo.MediaServerInfo.Reset();
                this._mediaServerChooser.ClearBestMediaServer();
            }
        }

        private void SetString (string key, string value)
        {
            // Overwrites any earlier value for the key, in the table shared by all instances.
            SavedParameters[key] = value;
        }

        private void SetBoolean(string key, bool value)
        {
            SavedParameters[key] = value;
        }

        public string GetString(string key)
        {
            object value;
            if (SavedParameters.TryGetValue (key, out value))
            {
                // A missing key, or a value that is not a string, returns null; "debuglogging"
                // therefore reads as null here.
                return value as string;
            }

            return null;
        }

        public bool GetBoolean(string key)
        {
            if (this.HasKey(key))
            {
                // A missing key returns false. A key that is present must hold a bool, or the cast
                // throws InvalidCastException.
                return (bool)SavedParameters[key];
            }

            return false;
        }

        public void DeleteKey (string key)
        {
            SavedParameters.Remove(key);
        }

        public bool HasKey (string key)
        {
            return SavedParameters.ContainsKey (key);
        }
    }
}
