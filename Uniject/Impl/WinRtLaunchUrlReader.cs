/*
 * Pulls a launch URL out of the application's argument string by matching "Uri=" and taking
 * everything after it.
 */
using System.Text.RegularExpressions;
using Imagine.Activities;
using Imagine.Interface.Framework;

namespace Uniject.Impl
{
    public class WinRtLaunchUrlReader : ILaunchUrlReader
    {
        private readonly IApplication _application;
        /// <summary>
        /// The pattern is unanchored and greedy. For arguments "a=1 Uri=abc def" the group holds
        /// "abc def", everything to the end of the line, and a longer key ending in "Uri=" also
        /// matches.
        /// </summary>
        private readonly Regex _uriRegex = new Regex("Uri=(.*)");

        public WinRtLaunchUrlReader(IApplication application)
        {
            _application = application;
        }

        /// <summary>
        /// Null when the application has no arguments or they contain no Uri= entry.
        /// </summary>
        public string LaunchUrl
        {
            get
            {
                var args = _application.Arguments;
                return args != null
                           ? GetUri(args)
                           : null;
            }
        }

        private string GetUri(string args)
        {
            var match = _uriRegex.Match(args);

            return match.Success
                       ? match.Groups[1].Value
                       : null;
        }
    }
}
