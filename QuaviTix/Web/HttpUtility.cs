using System;
using System.Collections.Generic;
using System.Net;

namespace QuaviTix.Web
{
    /// <summary>
    /// URL query helpers.
    /// </summary>
    public static class HttpUtility
    {
        /// <summary>
        /// Splits a query such as "?a=1&amp;b=two+words" into its pairs, decoding each key and value
        /// ('+' becomes a space, %XX escapes are unescaped). A leading '?' is skipped, a key without
        /// '=' gets an empty value, and a repeated key keeps its last value. Keys keep their case.
        /// </summary>
        public static Dictionary<string, string> ParseQueryString(string query)
        {
            var result = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(query))
            {
                return result;
            }

            if (query[0] == '?')
            {
                query = query.Substring(1);
            }

            foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                result[Decode(key)] = Decode(value);
            }

            return result;
        }

        /// <summary>
        /// Encodes text for use in a URL query: spaces become '+', and every character other than
        /// letters, digits and -_.!*() becomes %XX.
        /// </summary>
        public static string UrlEncode(string text)
        {
            return WebUtility.UrlEncode(text);
        }

        private static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
