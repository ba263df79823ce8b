/*
 * Checks and takes apart media paths in which a folder named by two hex characters holds a file or
 * folder whose hex name begins with those same two characters. IsValidMediaPath is the gate every
 * other method calls first. ParseMediaMd5FromPath pulls out the hex name. IsMultiFileMediaPath
 * uses it to tell a lone file from a folder of files. GetDirectoryForMedia relies on that answer
 * to pick the folder it returns.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace QuaviTix
{
    public class BelteBexPathUtilities
    {
        /// <summary>
        /// The backreference points at the two-character group, so "/ab/ab12.png" matches with md5
        /// "ab12" but "/ab/cd12.png" does not match at all.
        /// </summary>
        private const string Md5PathRegex = @"[/\\](?<firstTwoLetters>[a-fA-F0-9]{2})[/\\](?<md5>(\2)[a-fA-F0-9]+)\.[a-zA-Z0-9]+";
        /// <summary>
        /// Same pattern anchored to the end, so it only matches when the md5 item is itself the
        /// last path segment.
        /// </summary>
        private const string Md5SingleFileRegex = @"[/\\](?<firstTwoLetters>[a-fA-F0-9]{2})[/\\](?<md5>(\2)[a-fA-F0-9]+)\.[a-zA-Z0-9]+$";
        /// <summary>
        /// Accepts a final "name.ext" segment, optionally followed by trailing slashes.
        /// </summary>
        private const string EndsWithFileNameRegex = @"[/\\][a-zA-Z0-9]+\.[a-zA-Z0-9]+[/\\]*$";

        /// <summary>
        /// Throws unless exactly one md5 segment appears, so a path holding two such segments is
        /// rejected rather than resolved.
        /// </summary>
        public static string ParseMediaMd5FromPath(string path)
        {
            if( !IsValidMediaPath(path) )
            {
                throw new ArgumentException(string.Format("Invalid media path: '{0}'.", path));
            }

            var matches = Regex.Matches(path, Md5PathRegex);
            if( matches.Count == 0 )
            {
                throw new ArgumentException(string.Format("Invalid media path: '{0}'.  No md5s found.", path));
            }
            if( matches.Count > 1 )
            {
                throw new ArgumentException(string.Format("Invalid media path: '{0}'.  Multiple md5s found.", path));
            }
            var md5 = matches[0].Groups["md5"].Value;
            return md5;
        }

        public static bool IsMultiFileMediaPath(string path)
        {
            if( !IsValidMediaPath(path) )
            {
                throw new ArgumentException(string.Format("Invalid media path: '{0}'.", path));
            }

            var md5 = ParseMediaMd5FromPath(path);
            // "/x/ab/ab12.pkg/p.png" has its md5 segment in the middle, so it is multi-file;
            // "/x/ab/ab12.png" ends with it, so it is not.
            return !string.IsNullOrEmpty(md5) && !Regex.IsMatch(path, Md5SingleFileRegex);
        }

        public static bool IsValidMediaPath(string path)
        {
            if( string.IsNullOrEmpty(path) )
            {
                return false;
            }

            return Regex.IsMatch(path, EndsWithFileNameRegex);
        }

        public static string GetDirectoryForMedia(string path)
        {
            if( !IsValidMediaPath(path) )
            {
                throw new ArgumentException(string.Format("Invalid media path: '{0}'.", path));
            }

            var filename = Path.GetFileName(path.TrimEnd('/', '\\'));
            // Replace removes every occurrence of the file name in the path, not only the final
            // one.
            var directory = path.Replace(filename, string.Empty);

            if( IsMultiFileMediaPath(path) )
            {
                return directory;
            }
            else
            {
                // Drops the trailing "ab/" folder: "/x/ab/ab12.png" gives "/x/ab/" here and then
                // "/x/".
                return directory.Substring(0, directory.Length - 3);
            }
        }
    }
}
