/*
 * Holds the OAuth session parsed from a token response and serves it as both authentication info
 * and token info. The session fields are static, so every instance reads and writes the same
 * session. The parsed dictionary behind the indexer belongs only to the instance that called
 * ParseJson. ParseJson fills the session and Reset clears most of it.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    public class OAuthTokenInfo : IAuthenticationInfo, IOAuthTokenInfo
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// Static, so a token parsed through any instance is seen by all of them, including the
        /// rest client factory that attaches it to requests.
        /// </summary>
        private static string _accessToken;
        private static string _refreshToken;
        private static string _username;

        private static TimeSpan _expiresIn;
        private static DateTime _issueTime;

        private static bool _isStudentLoggedIn;

        private Dictionary<string, object> _jsonDictionary;

        public OAuthTokenInfo(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public string AccessToken
        {
            get { return _accessToken; }
            private set { _accessToken = value; }
        }

        public bool IsStudentLoggedIn
        {
            get { return _isStudentLoggedIn; }
            set { _isStudentLoggedIn = value; }
        }

        public string Username
        {
            get { return _username; }
            private set { _username = value; }
        }

        public string RefreshToken
        {
            get { return _refreshToken; }
            private set { _refreshToken = value; }
        }

        public DateTime IssueTime
        {
            get { return _issueTime; }
            private set { _issueTime = value; }
        }

        public TimeSpan ExpiresIn
        {
            get { return _expiresIn; }
            private set { _expiresIn = value; }
        }

        public void ParseJson(string json)
        {
            // Requires access_token, refresh_token, username, role and expires_in. A missing key
            // throws KeyNotFoundException from the dictionary indexer, and any fields assigned
            // before that point stay updated.
            _jsonDictionary = _dynamicDataProvider.GetFromJson<Dictionary<string, object>>(json);
            AccessToken = _jsonDictionary["access_token"].ToString();
            RefreshToken = _jsonDictionary["refresh_token"].ToString();
            Username = _jsonDictionary["username"].ToString();
            IsStudentLoggedIn = _jsonDictionary["role"].ToString() == "Student";
            _isStudentLoggedIn = _jsonDictionary["role"].ToString() == "Student";
            // expires_in is read as whole seconds, so 3600 becomes a one-hour TimeSpan; IssueTime
            // is recorded in local time.
            ExpiresIn = TimeSpan.FromSeconds(Convert.ToInt32(_jsonDictionary["expires_in"]));
            IssueTime = DateTime.Now;
        }

        public string this[string key]
        {
            // Returns null for keys the response lacked. On an instance that never parsed a
            // response the dictionary is null, so this throws.
            get { return _jsonDictionary.ContainsKey(key) ? _jsonDictionary[key].ToString() : null; }
        }

        public string LoggedInUser
        {
            get { return Username; }
        }

        public void Reset()
        {
            // Username and the parsed dictionary are left as they are, so LoggedInUser still
            // returns the last user after a reset.
            AccessToken = null;
            RefreshToken = null;
            IssueTime = DateTime.MinValue;
            ExpiresIn = TimeSpan.Zero;
            IsStudentLoggedIn = false;
        }
    }
}
