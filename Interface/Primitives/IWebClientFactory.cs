/*
 * Creates web clients for a URL, optionally with post data and headers; call flags default to
 * None.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IWebClientFactory
    {
        IWebClient Create(string url, CallFlags callFlags = CallFlags.None);
        IWebClient Create(string url, byte[] postData, Dictionary<string, string> headers, CallFlags extraActions = CallFlags.None);
    }
}
