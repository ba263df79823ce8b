/*
 * Reads a base64 teacher token from the teachertoken query parameter of an absolute URL and stores
 * its bytes in the teacher session. URLs without the parameter, or with a token that cannot be
 * parsed, leave the stored token unchanged.
 */
using System;
using QuaviTix.Web;
using Imagine.Interface.Framework;
using Uniject;

namespace Imagine.Framework.ServerCommunication
{
    public class TokenLoginURLParser : IUrlHandler
    {
        private ITeacherSessionData _teacherSessionData;
        private ILogger _logger;

        public TokenLoginURLParser(ILogger logger, ITeacherSessionData teacherSessionData)
        {
            _teacherSessionData = teacherSessionData;
            _logger = logger;
        }

        public void HandleUrl(string url)
        {
            if (url == null || !Uri.IsWellFormedUriString(url, UriKind.Absolute)) return;
            var query = new Uri(url).Query;
            var parsedResult = HttpUtility.ParseQueryString(query);
            var teacherTokenInUrl = "";

            parsedResult.TryGetValue("teachertoken", out teacherTokenInUrl);
            // The log records only whether a token is present, not its value.
            _logger.Debug("parsed data " + parsedResult + " and " + (teacherTokenInUrl != null ? "a teacher token" : "no teacher token"));

			if (null == teacherTokenInUrl) return;

			// Spaces are turned back into '+', a base64 character that form-style query decoding
			// turns into a space, so the token can be parsed.
			teacherTokenInUrl = teacherTokenInUrl.Replace(" ", "+");
			try
			{
				_teacherSessionData.Token = Convert.FromBase64String(teacherTokenInUrl);
			}
			catch(FormatException) {
				_logger.DebugFormat ("Ignoring teacherToken because it could not be parsed");
			}
		}

    }
}
