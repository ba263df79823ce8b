/*
 * Authentication info with OAuth access and refresh tokens, issue time and lifetime, JSON parsing,
 * a keyed lookup and a reset.
 */
using System;

namespace Imagine.Framework.ServerCommunication
{
    public interface IOAuthTokenInfo : IAuthenticationInfo
    {
        string AccessToken { get; }
        string RefreshToken { get; }
        DateTime IssueTime { get; }
        TimeSpan ExpiresIn { get; }
        void ParseJson(string json);
        string this[string key] { get; }
        void Reset();
    }
}
