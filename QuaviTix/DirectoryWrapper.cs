/*
 * Implements IDirectory by forwarding to the System.IO Directory, DirectoryInfo and FileInfo
 * classes. Copy and GetSize are built on this class's own Exists, GetFiles and GetName. The
 * one-argument GetFiles and GetDirectories return an empty array for a missing folder instead of
 * throwing.
 */
namespace QuaviTix
{
    using System;
    using System.IO;

    public class DirectoryWrapper : IDirectory
    {
        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public void Create(string path)
        {
            Directory.CreateDirectory(path);
        }

        public void Delete(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }

        public string GetName(string path)
        {
            return new DirectoryInfo(path).Name;
        }

        public string[] GetFiles(string path)
        {
            if (!Exists(path))
            {
                return new string[0];
            }
            return Directory.GetFiles(path);
        }

        /// <summary>
        /// Unlike the one-argument overload, there is no existence check here, so a missing folder
        /// makes Directory.GetFiles throw.
        /// </summary>
        public string[] GetFiles(string path, string pattern)
        {
            return Directory.GetFiles(path, pattern);
        }

        public string[] GetFiles(string path, string pattern, SearchOption searchOption)
        {
            return Directory.GetFiles(path, pattern, searchOption);
        }

        public string[] GetDirectories(string path)
        {
            if (!Exists(path))
            {
                return new string[0];
            }
            return Directory.GetDirectories(path);
        }

        /// <summary>
        /// Copies only the top-level files of source, not its subfolders, into destination, which
        /// must already exist. A thumbs.db file is skipped in any letter case, and a missing source
        /// copies nothing.
        /// </summary>
        public void Copy(string source, string destination, bool overwrite)
        {
            var files = GetFiles(source);
            foreach (var file in files)
            {
                var fileName = GetName(file);
                if (fileName.Equals("thumbs.db", StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                File.Copy(file, Path.Combine(destination, fileName), overwrite);
            }
        }

        /// <summary>
        /// Adds up the lengths of the top-level files that match *.*, leaving subfolders out; a
        /// missing path gives 0.
        /// </summary>
        public long GetSize(string path)
        {
            var size = 0L;
            if (Exists(path))
            {
                var allFiles = GetFiles(path, "*.*");
                foreach (var file in allFiles)
                {
                    var fileInfo = new FileInfo(file);
                    size += fileInfo.Length;
                }
            }
            return size;
        }

        public string GetCurrentDirectory()
        {
            return Directory.GetCurrentDirectory();
        }

        public string GetParent(string path)
        {
            // For a root path Directory.GetParent returns null, so reading FullName there throws
            // NullReferenceException.
            return Directory.GetParent(path).FullName;
        }
    }
}
