/*
 * Rewrites a media-server address into an https address on the media.example host, always on port
 * 443. Checks run in order: an https address comes back unchanged, a dotted IPv4 address, a
 * general host name, then a plain scheme swap or prefix; text with a space throws.
 */
using System;
using System.Text.RegularExpressions;

namespace Imagine.Activities.Media
{
    public class MediaServerUrlConverter
    {
        /// <summary>
        /// Not anchored, so it can match an IPv4 address inside a longer string. Group 7 is the
        /// path with its leading slash; the port in group 6 is dropped.
        /// </summary>
        public readonly Regex IpBasedMediaServer = new Regex(@"(http://)?(\d\d?\d?)\.(\d\d?\d?)\.(\d\d?\d?)\.(\d\d?\d?)(?:\:(\d+))?((?:/\w+)+/?)?");
        public readonly Regex GeneralUrlRegex = new Regex(@"^(https?://)?([\da-z\.-]+)(?:\.([a-z\.]{2,6}))?(?:\:(\d+))?([/\w\.-]*)?/?$");

        public string ConvertHttpMediaServerToHttps(string httpUrl)
        {
            if (httpUrl.StartsWith("https://"))
            {
                return httpUrl;
            }
            var ipMatch = IpBasedMediaServer.Match(httpUrl);
            if (ipMatch.Success)
            {
                return string.Format("https://{0}-{1}-{2}-{3}.media.example:443{4}",
                    ipMatch.Groups[2].Value,
                    ipMatch.Groups[3].Value,
                    ipMatch.Groups[4].Value,
                    ipMatch.Groups[5].Value,
                    ipMatch.Groups[7].Value); // comes with the forward-slash
            }

            var generalMatch = GeneralUrlRegex.Match(httpUrl);
            if (generalMatch.Success)
            {
                var builder = new System.Text.StringBuilder();
                builder.Append("https://").Append(generalMatch.Groups[2].Value.Replace(".", "-"));
                if (!string.IsNullOrEmpty(generalMatch.Groups[3].Value))
                {
                    builder.Append("-").Append(generalMatch.Groups[3].Value);
                }
                builder.Append(".media.example:443").Append(generalMatch.Groups[5].Value);
                return builder.ToString();
            }
            else if (!httpUrl.Contains(" "))
            {
                if (httpUrl.StartsWith("http://"))
                {
                    return httpUrl.Replace("http://", "https://");
                }
                else
                {
                    return "https://" + httpUrl;
                }
            }
            else
            {
                throw new ArgumentException(string.Format("Argument {0} does not look like a url. Can't convert it.", httpUrl));
            }
        }
    }
}
