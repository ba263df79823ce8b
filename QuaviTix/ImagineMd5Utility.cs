using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace QuaviTix
{
    public class ImagineMd5Utility : IMd5Utility
    {
        private readonly IFile _file;
        private readonly IDirectory _directory;

        public ImagineMd5Utility(IFile file, IDirectory directory)
        {
            _file = file;
            _directory = directory;
        }

        public string Bytes(byte[] bytes)
        {
            return GetHashFromByteArray(bytes);
        }

        public string Stream(Stream stream)
        {
            var sb = new StringBuilder();
            var md5 = MD5.Create();
            var hash = md5.ComputeHash(stream);

            foreach (var b in hash)
            {
                // "x2" already gives lower case, so the output is 32 lower-case hex characters,
                // the same form the IML reader produces.
                sb.Append(b.ToString("x2").ToLower());
            }

            return sb.ToString();
        }

        public string File(string path)
        {
            using (var stream = _file.OpenRead(path))
            {
                var result = Stream(stream);
                return result;
            }
        }

        public string String(string str)
        {
            // ASCII turns any non-ASCII character into '?', so differing inputs can hash the same.
            return GetHashFromByteArray(Encoding.ASCII.GetBytes(str));
        }

        private static string GetHashFromByteArray(byte[] bytes)
        {
            var sb = new StringBuilder();
            var md5 = MD5.Create();
            var hash = md5.ComputeHash(bytes);

            foreach (var b in hash)
            {
                sb.Append(b.ToString("x2").ToLower());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Deterministically generate an MD5 for a directory (and files inside it).
        /// Files are ordered alphabetically.
        /// 
        /// Hash is created by converting each files' contents into individual hashes and then by using the
        /// concatenated text of those hashes to create an overall hash for the directory
        /// </summary>
        /// <returns>MD5Hash</returns>
        public string Directory(string path)
        {
            var list = _directory.GetFiles(path).ToList();
            // Ordinal string sort of full paths gives a stable order, so the same contents always
            // give the same hash. Subdirectories are not included.
            list.Sort();
            var fileHashes = list.Select(File).ToList();
            var enumeratableText = string.Join(string.Empty, fileHashes.ToArray());
            return String(enumeratableText);
        }
    }
}
