/*
 * Creates REST clients from a verb, a URI, optional body bytes and optional headers.
 */
using System.Collections.Generic;
using System.Text;

namespace Imagine.Interface.Framework
{
    public interface IRestClientFactory
    {
        IRestClient Create(HttpVerb httpVerb, string uri, byte[] requestBody = null, Dictionary<string, string> headers = null);

        /// <summary>
        /// Sends a text body as UTF-8 bytes.
        /// </summary>
        IRestClient Create(HttpVerb httpVerb, string uri, string requestBody, Dictionary<string, string> headers = null)
        {
            // A null string stays a null body, while an empty string becomes an empty byte array.
            return Create(httpVerb, uri, requestBody == null ? null : Encoding.UTF8.GetBytes(requestBody), headers);
        }
    }
}
