/*
 * Converts a folder of IML files into platform-specific ".bytes" copies that hold only the media a
 * PC or mobile build can use. CommonMedia.iml uses the 18-byte CommonMediaFile format and is
 * filtered only by compression type. Every other file is read across all languages with the PC or
 * the mobile IMLFileReader. It is then rewritten in the IML3 layout through LookupFileWriter,
 * keeping its completed dataset list. A null destination makes each split do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Imagine.Activities;
using QuaviTix;

namespace Imagine.BuildTools {
    public class SplitIML {
        private readonly IFile _file;
        private readonly IDirectory _directory;
        /// <summary>
        /// The PC reader also accepts OGG, OGV, SAB, MAB and NAB, and the mobile reader MP3, MP4,
        /// WAB, IAB and AAB; both take the five common types the reader adds itself.
        /// </summary>
        private readonly IMLFileReader PcReader;
        private readonly IMLFileReader MobileReader;

        public SplitIML(IFile file, IDirectory directory)
        {
            _file = file;
            _directory = directory;
            PcReader = new IMLFileReader(new List<CompressionType> { CompressionType.OGG, CompressionType.OGV, CompressionType.SAB, CompressionType.MAB, CompressionType.NAB });
            MobileReader = new IMLFileReader(new List<CompressionType> { CompressionType.MP3, CompressionType.MP4, CompressionType.WAB, CompressionType.IAB, CompressionType.AAB });
        }

        public void SplitIMLFiles(string sourceFolder, string destinationFolder, Platform platform)
        {
            // For each file in the directory, try to split it
            var fileNames = _directory.GetFiles(sourceFolder, "*.iml").Select(Path.GetFileName);
            foreach (var mediaName in fileNames)
            {
                var sourceFile = sourceFolder + "/" + mediaName;
                // The output keeps the source name and appends ".bytes", e.g. Foo.iml becomes
                // Foo.iml.bytes; a null destination folder gives a null name.
                var destinationFile = destinationFolder == null ? null : destinationFolder + "/" + mediaName + ".bytes";

                // Only the exact name CommonMedia.iml is routed to the 18-byte format.
                if (mediaName == "CommonMedia.iml")
                {
                    SplitCommonMediaFile(sourceFile, destinationFile, platform);
                }
                else
                {
                    SplitFile(sourceFile, destinationFile, platform);
                }
            }
        }

        public void SplitFile(string srcFileName, string destFileName, Platform platform)
        {
            // Any path ending in CommonMedia.iml is redirected here as well, so calling SplitFile
            // directly gives the same routing.
            if (srcFileName.EndsWith("CommonMedia.iml"))
            {
                SplitCommonMediaFile(srcFileName, destFileName, platform);
                return;
            }
            try
            {
                if (destFileName == null)
                {
                    return;
                }
                // The old output is deleted before it is opened for writing, so the new content
                // starts in a fresh file.
                _file.Delete(destFileName);
                using (var inputStream = _file.OpenRead(srcFileName))
                using (var outputFile = new BinaryWriter(_file.OpenWrite(destFileName)))
                {
                    short[] compressedDataset;
                    IEnumerable<IMLFileReader.IMLEntry> mediaRecords;
                    if (platform == Platform.PC)
                    {
                        // Both calls share one open stream; each seeks back to the start itself,
                        // so the dataset list and the records are read one after the other.
                        compressedDataset = PcReader.RetrieveCompletedDatasetsFromIML(inputStream, true);
                        mediaRecords = PcReader.ReadIMLFileForPowershellAllLanguages(inputStream, true);
                    }
                    else
                    {
                        compressedDataset = MobileReader.RetrieveCompletedDatasetsFromIML(inputStream, true);
                        mediaRecords = MobileReader.ReadIMLFileForPowershellAllLanguages(inputStream, true);
                    }
                    
                    LookupFileWriter.Write(outputFile, compressedDataset, mediaRecords);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad header or an unknown version, is rethrown with the
                // source path attached.
                throw new Exception("Failed to split IML file " + srcFileName, ex);
            }
        }

        #region split CommonMedia file.
        public void SplitCommonMediaFile(string srcFileName, string destFileName, Platform platform)
        {
            // Only these image types plus the platform's audio and video types are kept, so TAR,
            // PDF and asset-bundle records are dropped from CommonMedia output.
            var types = new HashSet<CompressionType>(new[] {
                CompressionType.PNG,
                CompressionType.JPG,
                CompressionType.SIL
            });

            if (platform == Platform.PC)
            {
                types.Add(CompressionType.OGG);
                types.Add(CompressionType.OGV);
            }
            else
            {
                types.Add(CompressionType.MP3);
                types.Add(CompressionType.MP4);
            }

            SplitCommonMediaFile(srcFileName, destFileName, types);
        }

        protected void SplitCommonMediaFile(string srcFileName, string destFileName, HashSet<CompressionType> types)
        {
            if (destFileName == null)
            {
                return;
            }
            // These files are opened through System.IO directly, not through the injected IFile;
            // File.Create replaces an existing output.
            using (var inputStream = new BinaryReader(File.OpenRead(srcFileName)))
            using (var outputFile = new BinaryWriter(File.Create(destFileName)))
            {
                var mediaRecords = CommonMediaFile.Read(inputStream);
                // The filter is lazy and runs while Write enumerates inside the using block, while
                // the input is still open.
                mediaRecords = mediaRecords.Where(record => types.Contains(record.CompressionType));
                CommonMediaFile.Write(mediaRecords, outputFile);
            }
        }

        #endregion
    }
}
