namespace Imagine.Activities
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Records file names already processed so the same file is written only once, even across
    /// threads.
    /// </summary>
    public class DownloadHash
    {
        protected readonly HashSet<string> _hash = new HashSet<string>();

        public DownloadHash()
        {
        }

        /// <summary>
        /// Checks to see if the current file is already processed
        ///       and if not adds it to the processed list.
        /// </summary>
        /// <param name="path"> Path of the file</param>
        /// <returns>If the file should be saved to disk</returns>
        public bool ShouldWriteToDisk(string path)
        {
            // The key is the file name without folder or extension, so files with the same name in
            // different folders or with different extensions count as one.
            var key = System.IO.Path.GetFileNameWithoutExtension(path);
            lock (_hash)
            {
                if (_hash.Contains(key))
                {
                    return false;
                }

                _hash.Add(key);
                return true;
            }
        }

        /// <summary>
        /// Forces the file to be processed.  Should be used if something goes
        /// wrong when the file is being written out to disk
        /// </summary>
        /// <param name="path">Path of the file</param>
        public void Remove(string path)
        {
            var key = System.IO.Path.GetFileNameWithoutExtension(path);
            lock (_hash)
            {
                if (_hash.Contains(key))
                {
                    _hash.Remove(key);
                }
            }
        }

        /// <summary>
        /// Empties the hash
        /// </summary>
        public void Clear()
        {
            lock (_hash)
            {
                _hash.Clear();
            }
        }
    }
}
