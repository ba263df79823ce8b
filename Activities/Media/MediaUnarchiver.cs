/*
 * Extracts an archive onto disk entry by entry, writing only the entries that the download hash
 * says should be written.
 */
using System;
using System.IO;
using QuaviTix;

namespace Imagine.Activities.Media
{
    public class MediaUnarchiver : IMediaUnarchiver
    {
        private readonly IFile _file;
        private readonly IReaderFactory _readerFactory;
        private readonly DownloadHash _downloadHash;

        public MediaUnarchiver(IFile file, IReaderFactory readerFactory, DownloadHash downloadHash) 
        {
            _file = file;
            _readerFactory = readerFactory;
            _downloadHash = downloadHash;
        }

        // Decompresses media onto the file system.
        public void UnarchiveMedia(string pathToArchive)
        {
            // The using block closes the archive stream after the loop; the reader reads from it,
            // so it has to stay open until every entry has been processed.
            using (var archive = _file.OpenRead(pathToArchive))
            {
                IReader reader;
                try
                {
                    reader = _readerFactory.Create(archive);
                }
                catch (Exception) 
                {
                    throw;
                }

                while (reader.MoveToNextEntry())
                {
                    // Entries rejected by DownloadHash.ShouldWriteToDisk are passed over and left
                    // as they are on disk.
                    if (!_downloadHash.ShouldWriteToDisk(reader.EntryFilePath))
                    {
                        continue;
                    }
                    
                    reader.WriteEntry();
                }
            }
        }
    }
}
