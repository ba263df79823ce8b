/*
 * Parses IML lookup files. Each file starts with a three-character "IML" tag and a one-digit
 * version from 1 to 3. Version 3 files then hold a list of completed dataset numbers, and media
 * records follow until the end of the stream. Each reader holds a set of accepted compression
 * types, fixed at construction with five common types always added. ReadIMLFile keeps only records
 * whose type is in that set and whose language passes the filter. RetrieveCompletedDatasetsFromIML
 * reads just the version 3 header, and both methods seek to the start themselves, so they can be
 * called in either order on one open stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaviTix;

namespace Imagine.Activities
{
    public class IMLFileReader
    {
        /// <summary>
        /// Compression types a record must have to be returned; only the constructors fill this
        /// set.
        /// </summary>
        private readonly HashSet<CompressionType> _compressionTypes;

        /// <summary>
        /// Language filter used by ReadIMLFileForPowershell; language-neutral records pass it
        /// unless onlyReturnLanguageMedia is set.
        /// </summary>
        private static readonly HashSet<Language> EnglishAndSpanish = new HashSet<Language>
        {
            Language.English,
            Language.Spanish
        };

        /// <summary>
        /// All sixteen languages, used by ReadIMLFileForPowershellAllLanguages.
        /// </summary>
        private static readonly HashSet<Language> AllLanguages = new HashSet<Language>
        {
            Language.English,
            Language.Spanish,
            Language.Arabic,
            Language.Cantonese,
            Language.French,
            Language.HaitianCreole,
            Language.Hmong,
            Language.Japanese,
            Language.Korean,
            Language.Mandarin,
            Language.Marshallese,
            Language.PortugueseBrazil,
            Language.Russian,
            Language.Somali,
            Language.Tagalog,
            Language.Vietnamese
        };

        /// <summary>
        /// Duplicates collapse in the set, e.g. passing the same type for audio and video leaves
        /// one entry.
        /// </summary>
        public IMLFileReader(CompressionType audioCompressionType, CompressionType videoCompressionType, CompressionType assetBundleCompressionType)
        {
            _compressionTypes = new HashSet<CompressionType> { audioCompressionType,
                                              videoCompressionType,
                                              assetBundleCompressionType };
            AddCommonCompressionTypes();
        }

        public IMLFileReader(IEnumerable<CompressionType> systemCompressionTypes)
        {
            _compressionTypes = new HashSet<CompressionType>(systemCompressionTypes);
            AddCommonCompressionTypes();
        }

        /// <summary>
        /// PNG, JPG, SIL, TAR and PDF are accepted by every reader on top of the types passed to a
        /// constructor.
        /// </summary>
        private void AddCommonCompressionTypes()
        {
            _compressionTypes.Add(CompressionType.PNG);
            _compressionTypes.Add(CompressionType.JPG);
            _compressionTypes.Add(CompressionType.SIL);
            _compressionTypes.Add(CompressionType.TAR);
            _compressionTypes.Add(CompressionType.PDF);
        }

        /// <summary>
        /// One media record from an IML file; MediaSetName comes from the caller, not from the
        /// file.
        /// </summary>
        public class IMLEntry
        {
            public string MediaSetName { get; set; }

            public short? DataSet { get; set; }

            public CompressionType CompressionType { get; set; }

            public string MediaName { get; set; }

            public int Priority { get; set; }

            public string MD5 { get; set; }

            public Language? Language { get; set; }

            public int FileSize { get; set; }

            /// <summary>
            /// Equality and hashing look only at MD5, so entries with the same hash but different
            /// names, languages or types count as equal in sets and Distinct.
            /// </summary>
            public override int GetHashCode()
            {
                return MD5.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return ((IMLEntry)obj).MD5 == MD5;
            }
        }

        /// <summary>
        /// The stream is closed after reading, because keepOpenStream defaults to false.
        /// </summary>
        public IEnumerable<IMLEntry> ReadIMLFileForPowershell(Stream stream)
        {
            return ReadIMLFile(stream, EnglishAndSpanish);
        }

        public IEnumerable<IMLEntry> ReadIMLFileForPowershellAllLanguages(Stream stream, bool keepOpenStream)
        {
            return ReadIMLFile(stream, AllLanguages, keepOpenStream);
        }

        /// <summary>
        /// Wraps the stream in a BinaryReader; with keepOpenStream false, disposing the reader also
        /// closes the stream, which happens only after the record list is complete.
        /// </summary>
        public virtual IEnumerable<IMLEntry> ReadIMLFile(Stream stream, HashSet<Language> languages,
            bool keepOpenStream = false, string mediaSetName = "", bool onlyReturnLanguageMedia = false)
        {
            if (stream.Position != 0)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            // The reader is left undisposed so the caller can read the same stream again, as
            // SplitIML does for a second pass.
            if (keepOpenStream)
            {
                var binaryReader = new BinaryReader(stream);
                return ReadIMLFile(binaryReader, languages, mediaSetName, onlyReturnLanguageMedia);
            }

            using (var binaryReader = new BinaryReader(stream))
            {
                return ReadIMLFile(binaryReader, languages, mediaSetName, onlyReturnLanguageMedia);
            }
        }

        public IEnumerable<IMLEntry> ReadIMLFile(
            BinaryReader binaryReader, HashSet<Language> languages, string mediaSetName = "", bool onlyReturnLanguageMedia = false)
        {
            var mediaLookupRecords = new List<IMLEntry>();
            // Starts from the beginning wherever the reader left the stream, so this overload can
            // be called directly on a reused reader.
            binaryReader.BaseStream.Seek(0, SeekOrigin.Begin);

            var headerText = binaryReader.ReadChars(3);
            if (!new string(headerText).Equals("IML"))
            {
                throw new Exception("Invalid IML loaded.");
            }

            // The version is one character digit, e.g. '3' parses to 3; a non-digit makes
            // int.Parse throw.
            var imlVersionNumber = int.Parse(binaryReader.ReadChar().ToString());
            if (imlVersionNumber != 1 && imlVersionNumber != 2 && imlVersionNumber != 3)
            {
                throw new Exception(string.Format("Unknown IML version: {0}", imlVersionNumber));
            }

            // Version 3 stores an int16 count followed by that many int16 dataset numbers, which
            // are skipped here, e.g. a count of 4 skips 8 bytes.
            if (imlVersionNumber == 3)
            {
                var completedDatasetCount = binaryReader.ReadInt16();
                binaryReader.ReadBytes(completedDatasetCount * 2);
            }

            var dataSet = default(short?);
            var endPosition = binaryReader.BaseStream.Length;

            // There is no record count; records are read until the stream length is reached.
            while (binaryReader.BaseStream.Position < endPosition)
            {
                var possibleDataSet = binaryReader.ReadInt16();
                // The value -32768 (short.MinValue) marks a record with no dataset and becomes
                // null.
                dataSet = possibleDataSet != -32768 ? possibleDataSet : default(short?);

                var cpt1 = (CompressionType)binaryReader.ReadByte();
                // Length-prefixed string, matching BinaryWriter.Write(string) used by
                // LookupFileWriter.
                var mediaName = binaryReader.ReadString();
                var priority = binaryReader.ReadInt32();

                var md5AsBytes = binaryReader.ReadBytes(16);
                // The 16 raw bytes become 32 lowercase hex characters, e.g. bytes 0xAB 0x01 start
                // the string "ab01".
                var md5 = BitConverter.ToString(md5AsBytes).Replace("-", "").ToLowerInvariant();

                Language? language = null;
                var languageValue = binaryReader.ReadByte();
                // A language byte of 0 means the record is language-neutral.
                if (languageValue != 0)
                {
                    language = (Language)languageValue;
                }

                // Version 1 records have no size field, so FileSize is 0 for them.
                var fileSize = imlVersionNumber == 1 ? 0 : binaryReader.ReadInt32();

                // With onlyReturnLanguageMedia, language-neutral records are dropped too;
                // otherwise they are kept and only records in a language outside the set are
                // skipped. Every field is already read, so skipping leaves the stream at the next
                // record.
                if (onlyReturnLanguageMedia)
                {
                    if (language == null || !languages.Contains(language.Value))
                    {
                        continue;
                    }
                }
                else if (language != null && !languages.Contains(language.Value))
                {
                    continue;
                }

                // Records of types this reader does not accept are dropped, e.g. an OGG record is
                // skipped by a reader built with only the mobile types.
                if (!_compressionTypes.Contains(cpt1))
                {
                    continue;
                }

                mediaLookupRecords.Add(new IMLEntry {
                    MediaSetName = mediaSetName,
                    CompressionType = cpt1,
                    DataSet = dataSet,
                    Language = language,
                    MD5 = md5,
                    MediaName = mediaName,
                    Priority = priority,
                    FileSize = fileSize
                });
            }

            return mediaLookupRecords;
        }

        /// <summary>
        /// Same stream rule as ReadIMLFile: with keepOpenStream false, the stream is closed on
        /// return.
        /// </summary>
        public short[] RetrieveCompletedDatasetsFromIML(Stream stream, bool keepOpenStream = false)
        {
            if (keepOpenStream)
            {
                var binaryReader = new BinaryReader(stream);
                return RetrieveCompletedDatasetsFromIML(binaryReader);
            }

            using (var binaryReader = new BinaryReader(stream))
            {
                return RetrieveCompletedDatasetsFromIML(binaryReader);
            }
        }

        /// <summary>
        /// Checks the header the same way ReadIMLFile does and returns the dataset numbers stored
        /// by version 3 files.
        /// </summary>
        public short[] RetrieveCompletedDatasetsFromIML(BinaryReader binaryReader)
        {
            binaryReader.BaseStream.Seek(0, SeekOrigin.Begin);

            var headerText = binaryReader.ReadChars(3);
            if (!new string(headerText).Equals("IML"))
            {
                throw new Exception("Invalid IML loaded.");
            }

            var imlVersionNumber = int.Parse(binaryReader.ReadChar().ToString());
            if (imlVersionNumber != 1 && imlVersionNumber != 2 && imlVersionNumber != 3)
            {
                throw new Exception(string.Format("Unknown IML version: {0}", imlVersionNumber));
            }

            if (imlVersionNumber == 3)
            {
                var completedDatasetCount = binaryReader.ReadInt16();
                var completedDataSets = new short[completedDatasetCount];
                for (var i = 0; i < completedDatasetCount; i++)
                {
                    completedDataSets[i] = binaryReader.ReadInt16();
                }
                return completedDataSets;
            }

            // Versions 1 and 2 store no completed datasets, so null is returned rather than an
            // empty array.
            return null;
        }
    }
}
