/*
 * Writes media lookup records as binary IML3 files, in the layout IMLFileReader parses, or as CSV
 * with a header row and a final line of completed dataset numbers. Instance writes go to a
 * temporary file in a DAM folder under the system temp path. They replace the destination only
 * when it is missing or its MD5 differs, and one lock per instance serializes them. The static
 * overload writes straight to a caller's BinaryWriter and turns IMLEntry objects back into
 * records; SplitIML uses it to rewrite filtered files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Imagine.Activities;

namespace QuaviTix
{
    public class LookupFileWriter
    {
        /// <summary>
        /// Serializes the public instance writes on this object, so two of its calls never write
        /// the same temp file at once.
        /// </summary>
        private readonly object _writeLock = new object();
        private readonly IMd5Utility _md5Utility;
        private readonly IDirectory _directory;
        private readonly IFile _file;

        public LookupFileWriter(IMd5Utility md5Utility, IDirectory directory, IFile file)
        {
            _md5Utility = md5Utility;
            _directory = directory;
            _file = file;
        }

        /// <summary>
        /// Parses each two-character pair as a hex byte, e.g. "0a1f" gives {0x0A, 0x1F}; an odd
        /// last character is ignored because integer division halves the length.
        /// </summary>
        public static byte[] ConvertHexStringToByteArray(string hex)
        {
            var result = new byte[hex.Length / 2];
            for (var i = 0; i < result.Length; i++)
            {
                var byteValue = hex.Substring(i * 2, 2);
                result[i] = byte.Parse(byteValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// Null records or null MD5s are skipped. The field order must match the order
        /// IMLFileReader reads: dataset, type byte, name, priority, MD5 bytes, language byte, file
        /// size.
        /// </summary>
        private static void Write(BinaryWriter binaryWriter, MediaLookupRecord mediaLookupRecord)
        {
            if (mediaLookupRecord == null || mediaLookupRecord.Md5 == null)
            {
                return;
            }
            binaryWriter.Write(mediaLookupRecord.DataSet);
            binaryWriter.Write((byte)mediaLookupRecord.CompressionType);
            binaryWriter.Write(mediaLookupRecord.MediaName);
            binaryWriter.Write(mediaLookupRecord.Priority);
            binaryWriter.Write(ConvertHexStringToByteArray(mediaLookupRecord.Md5));
            // A null language is stored as 0, which the reader turns back into null.
            binaryWriter.Write((byte)(mediaLookupRecord.Language ?? 0));
            binaryWriter.Write(mediaLookupRecord.FileSize);
        }


        /// <summary>
        /// Uses the same skipping rule as the binary writer; the -32768 dataset and a null language
        /// become empty fields, and enum values are written by name.
        /// </summary>
        private static void Write(StreamWriter streamWriter, MediaLookupRecord mediaLookupRecord)
        {
            if (mediaLookupRecord == null || mediaLookupRecord.Md5 == null)
            {
                return;
            }
                    streamWriter.WriteLine("{0},{1},{2},{3},{4},{5},{6}",
                                (mediaLookupRecord.DataSet == -32768 ? "" : mediaLookupRecord.DataSet.ToString()),
                                Enum.GetName(typeof(CompressionType), mediaLookupRecord.CompressionType),
                                mediaLookupRecord.MediaName,
                                mediaLookupRecord.Priority,
                                mediaLookupRecord.Md5,
                                !mediaLookupRecord.Language.HasValue ? "" : Enum.GetName(typeof (Language), mediaLookupRecord.Language),
                                mediaLookupRecord.FileSize);
        }

        public void WriteLookupFileToStream(StreamWriter streamWriter, IEnumerable<MediaLookupRecord> mediaRecords)
        {
            streamWriter.WriteLine("DataSet,CompressionType,MediaName,Priority,MD5,Language,FileSize");

            foreach (var mediaLookupRecord in mediaRecords)
            {
                Write(streamWriter, mediaLookupRecord);
            }
        }

        private static void WriteFileHeader(BinaryWriter binaryWriter)
        {
            // Writes the tag and the version digit 3 as four characters, which the reader reads
            // back as three plus one.
            binaryWriter.Write("IML3".ToCharArray());
        }

        /// <summary>
        /// The temp file takes the destination's file name, e.g. a destination ending in Foo.iml is
        /// first written to DAM/Foo.iml in the temp folder.
        /// </summary>
        private void WriteLookupFile(IEnumerable<MediaLookupRecord> mediaRecords, IEnumerable<int> completedDatasets, LookupFileType lookupFileType, string destFile)
        {
            var tempDirectory = Path.Combine(Path.GetTempPath(), "DAM");
            _directory.Create(tempDirectory);
            var tempFileName = Path.Combine(tempDirectory, Path.GetFileName(destFile));
            if (lookupFileType == LookupFileType.IML)
            {
                using (var binaryWriter = new BinaryWriter(_file.OpenWrite(tempFileName)))
                {
                    WriteFileHeader(binaryWriter);
                    WriteInCompletedDatasets(binaryWriter, completedDatasets);
                    foreach (var mediaRecord in mediaRecords)
                    {
                        Write(binaryWriter, mediaRecord);
                    }
                }
            }
            else if (lookupFileType == LookupFileType.CSV)
            {
                using (var streamWriter = new StreamWriter(_file.OpenWrite(tempFileName)))
                {
                    WriteLookupFileToStream(streamWriter, mediaRecords);
                    // A blank line separates the records from the completed dataset list.
                    streamWriter.WriteLine();
                    streamWriter.WriteLine(string.Join(",", completedDatasets.Select(num => num.ToString()).ToArray()));
                }
            }

            // Comparing MD5s leaves an identical destination untouched; the temp file is deleted
            // either way.
            if (!_file.Exists(destFile) || !_md5Utility.File(tempFileName).Equals(_md5Utility.File(destFile)))
            {
                _file.Copy(tempFileName, destFile, true);
            }
            _file.Delete(tempFileName);
        }

        /// <summary>
        /// The count and each number are narrowed to int16 to match the version 3 header read by
        /// RetrieveCompletedDatasetsFromIML; the sequence is enumerated twice.
        /// </summary>
        private static void WriteInCompletedDatasets(BinaryWriter binaryWriter, IEnumerable<int> completedDatasets)
        {
            binaryWriter.Write((short)completedDatasets.Count());
            foreach (var completedDatasetNumber in completedDatasets)
            {
                binaryWriter.Write((short)completedDatasetNumber);
            }
        }

        /// <summary>
        /// Writes both formats side by side, e.g. activity Foo gives Foo.iml and Foo.csv in
        /// location.
        /// </summary>
        public void Write(string activityName, IEnumerable<int> completedDatasets, IEnumerable<MediaLookupRecord> mediaRecords, string location)
        {
            lock (_writeLock)
            {
                WriteLookupFile(mediaRecords, completedDatasets, LookupFileType.IML, Path.Combine(location, activityName + ".iml"));
                WriteLookupFile(mediaRecords, completedDatasets, LookupFileType.CSV, Path.Combine(location, activityName + ".csv"));
            }
        }

        public void Write(string activityName, IEnumerable<int> completedDatasets, IEnumerable<MediaLookupRecord> mediaRecords,
            LookupFileType lookupFileType, string destFile)
        {
            lock (_writeLock)
            {
                WriteLookupFile(mediaRecords, completedDatasets, lookupFileType, destFile);
            }
        }

        /// <summary>
        /// Writes directly, with no temp file or MD5 check. Null datasets become -32768 and null
        /// languages 0, matching the reader's null markers; HasCuePoints is not part of the binary
        /// layout.
        /// </summary>
        public static void Write(BinaryWriter binaryWriter, IEnumerable<short> completedDatasets, IEnumerable<IMLFileReader.IMLEntry> imlEntries)
        {
            WriteFileHeader(binaryWriter);
            WriteInCompletedDatasets(binaryWriter, completedDatasets.Select(dataset => (int)dataset));

            foreach (var imlEntry in imlEntries)
            {
                var mediaRecord = new MediaLookupRecord {
                    DataSet = imlEntry.DataSet ?? (short)-32768,
                    CompressionType = imlEntry.CompressionType,
                    MediaName = imlEntry.MediaName,
                    Priority = imlEntry.Priority,
                    Md5 = imlEntry.MD5,
                    Language = (int)imlEntry.Language.GetValueOrDefault(),
                    HasCuePoints = false,
                    FileSize = imlEntry.FileSize
                };
                Write(binaryWriter, mediaRecord);
            }
        }
    }
}
