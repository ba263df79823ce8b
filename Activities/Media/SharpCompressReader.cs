/*
 * Adapts a SharpCompress archive reader to the IReader interface, extracting entries beneath a
 * local media directory and refusing any entry whose path would land outside it.
 */
using System;
using System.IO;
using QuaviTix;
using SharpCompress.Common;
using SharpCompress.Readers;

namespace Imagine.Activities.Media
{
    public class SharpCompressReader : IReader
    {
        private readonly string _localMediaDirectory;
        private readonly SharpCompress.Readers.IReader _reader;

        public SharpCompressReader(string localMediaDirectory, SharpCompress.Readers.IReader reader, IFile file, IDirectory directory)
        {
            _localMediaDirectory = localMediaDirectory;
            _reader = reader;
        }

        public bool MoveToNextEntry()
        {
            return _reader.MoveToNextEntry();
        }

        public string EntryFilePath
        {
            get
            {
                return _reader.Entry.Key;
            }
        }

        public void WriteEntry()
        {
            // Entries that fail the containment check are skipped without error, so the caller's
            // loop moves on to the next entry.
            if (!EntryStaysInsideDirectory())
            {
                return;
            }

            // Existing files are overwritten, and the entry's folder path is recreated beneath the
            // media directory.
            _reader.WriteEntryToDirectory(_localMediaDirectory, new ExtractionOptions { Overwrite = true, ExtractFullPath = true });
        }

        private bool EntryStaysInsideDirectory()
        {
            var key = _reader.Entry.Key;
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            // An empty directory setting means the current working directory.
            var baseDirectory = Path.GetFullPath(string.IsNullOrEmpty(_localMediaDirectory) ? "." : _localMediaDirectory);
            if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
                !baseDirectory.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                // The trailing separator keeps a sibling path such as /media2/x from passing the
                // prefix test for /media.
                baseDirectory += Path.DirectorySeparatorChar;
            }

            // GetFullPath resolves .. segments: with base /media/, the key ../etc/x becomes
            // /etc/x, fails the prefix test and is rejected. A rooted key makes Combine ignore the
            // base, so it passes only when it points inside the base.
            var entryPath = Path.GetFullPath(Path.Combine(baseDirectory, key));
            return entryPath.StartsWith(baseDirectory, StringComparison.Ordinal);
        }
    }
}
