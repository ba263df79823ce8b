/*
 * Round-trips media lookup records through LookupFileWriter, SplitIML and IMLFileReader, all on
 * real files in a temp folder per test instance. xUnit builds a new instance for each test, so
 * each test gets its own folder from the constructor, and Dispose removes that folder.
 * SampleRecords gives seven records across datasets, compression types and languages. WriteSample
 * writes them as matchitup.iml for datasets 1 and 2, and the reader tests filter that file by
 * compression type and language. The last tests cover the header check, the version-one record
 * layout and the mapping from file extension to CompressionType.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Imagine.Activities;
using Imagine.BuildTools;
using QuaviTix;
using Xunit;

namespace Imagine.Activities.Tests.QuaviTix
{
    /// <summary>
    /// The IML lookup file as the build tools write it and the client reads it back.
    /// </summary>
    public class LookupFileTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps tests, and runs left over from earlier, from sharing
        /// a folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "iml-tests-" + Guid.NewGuid().ToString("N"));
        private readonly FileWrapper _file = new FileWrapper();
        private readonly DirectoryWrapper _directory = new DirectoryWrapper();

        public LookupFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so the .iml, .csv and split files written inside the folder
            // go with it.
            Directory.Delete(_folder, true);
        }

        private static MediaLookupRecord Record(short dataSet, CompressionType type, string name, Language? language = null)
        {
            // Md5 is the name's hash code as eight hex digits, padded with zeros and cut to 32
            // characters. string.GetHashCode can change between processes, so expected values are
            // always rebuilt through Record in the same run. FileSize is 100 per character of the
            // name; for example, word_cat has 8 characters, so 800.
            return new MediaLookupRecord
            {
                DataSet = dataSet,
                CompressionType = type,
                MediaName = name,
                Priority = 3,
                Md5 = (name.GetHashCode().ToString("x8") + "00000000000000000000000000000000").Substring(0, 32),
                Language = (int?)language,
                FileSize = name.Length * 100
            };
        }

        private List<MediaLookupRecord> SampleRecords()
        {
            // The order matters because the reader returns entries in file order and the CSV test
            // picks records by position. The record with dataset -32768 reads back with a null
            // DataSet, as the first read test checks.
            return new List<MediaLookupRecord>
            {
                Record(1, CompressionType.PNG, "background"),
                Record(-32768, CompressionType.SIL, "mazel_wave"),
                Record(1, CompressionType.OGG, "word_cat", Language.English),
                Record(2, CompressionType.MP3, "word_cat_mobile", Language.English),
                Record(1, CompressionType.OGG, "palabra_gato", Language.Spanish),
                Record(1, CompressionType.OGG, "word_cat_korean", Language.Korean),
                Record(1, CompressionType.SAB, "scene_bundle")
            };
        }

        private string WriteSample()
        {
            // Besides matchitup.iml, the writer leaves matchitup.csv in the same folder, which the
            // CSV test reads.
            new LookupFileWriter(new ImagineMd5Utility(_file, _directory), _directory, _file)
                .Write("matchitup", new[] { 1, 2 }, SampleRecords(), _folder);
            return Path.Combine(_folder, "matchitup.iml");
        }

        [Fact]
        public void WrittenLookupFileReadsBackFilteredByLanguageAndType()
        {
            var reader = new IMLFileReader(CompressionType.OGG, CompressionType.OGV, CompressionType.SAB);
            List<IMLFileReader.IMLEntry> entries;
            short[] completed;
            using (var stream = File.OpenRead(WriteSample()))
            {
                // Both calls use the same open stream, one after the other.
                completed = reader.RetrieveCompletedDatasetsFromIML(stream, true);
                entries = reader.ReadIMLFile(stream, new HashSet<Language> { Language.English }, false, "matchitup").ToList();
            }

            Assert.Equal(new short[] { 1, 2 }, completed);
            // MP3 is not a PC type, Spanish and Korean are not asked for; neutral media stays.
            Assert.Equal(new[] { "background", "mazel_wave", "word_cat", "scene_bundle" }, entries.Select(e => e.MediaName));
            var word = entries.Single(e => e.MediaName == "word_cat");
            Assert.Equal((short?)1, word.DataSet);
            Assert.Equal(Language.English, word.Language);
            Assert.Equal(CompressionType.OGG, word.CompressionType);
            // 800 comes from word_cat's 8 characters times 100 in Record.
            Assert.Equal(800, word.FileSize);
            Assert.Equal(3, word.Priority);
            Assert.Equal("matchitup", word.MediaSetName);
            // Only the name feeds Record's Md5, so the dataset and type passed here don't change
            // the expected value.
            Assert.Equal(Record(1, CompressionType.OGG, "word_cat").Md5, word.MD5);
            Assert.Null(entries.Single(e => e.MediaName == "mazel_wave").DataSet);
            Assert.Null(entries.Single(e => e.MediaName == "background").Language);
        }

        [Fact]
        public void OnlyLanguageMediaDropsNeutralMedia()
        {
            var reader = new IMLFileReader(new[] { CompressionType.OGG });
            using (var stream = File.OpenRead(WriteSample()))
            {
                // Only the OGG type is accepted and English is not asked for. With
                // onlyReturnLanguageMedia also dropping entries that have no language, only the
                // Spanish and Korean OGG records remain.
                var entries = reader.ReadIMLFile(stream, new HashSet<Language> { Language.Spanish, Language.Korean }, onlyReturnLanguageMedia: true);
                Assert.Equal(new[] { "palabra_gato", "word_cat_korean" }, entries.Select(e => e.MediaName));
            }
        }

        [Fact]
        public void CsvTwinListsEveryRecordAndTheCompletedDatasets()
        {
            WriteSample();
            var lines = File.ReadAllLines(Path.Combine(_folder, "matchitup.csv"));
            Assert.Equal("DataSet,CompressionType,MediaName,Priority,MD5,Language,FileSize", lines[0]);
            // Enum names are written; SIL, OGG and Spanish have aliases, and any of their spellings may be.
            var columns = lines[2].Split(',');
            // Index 2 of the file is the second record, mazel_wave, written with an empty DataSet
            // and an empty Language. 1000 is its 10 characters times 100. The type column is left
            // out of this comparison and parsed below, because its spelling may be any alias.
            Assert.Equal(new[] { "", "mazel_wave", "3", Record(0, CompressionType.SIL, "mazel_wave").Md5, "", "1000" },
                columns.Where((column, i) => i != 1));
            Assert.Equal(CompressionType.SIL, Enum.Parse(typeof(CompressionType), columns[1]));
            columns = lines[5].Split(',');
            // palabra_gato has 12 characters, so its size is 1200.
            Assert.Equal(new[] { "1", "palabra_gato", "1200" }, new[] { columns[0], columns[2], columns[6] });
            Assert.Equal(CompressionType.OGG, Enum.Parse(typeof(CompressionType), columns[1]));
            Assert.Equal(Language.Spanish, Enum.Parse(typeof(Language), columns[5]));
            // The seven records fill entries 1 to 7, one blank entry follows, and the last entry
            // lists the completed datasets.
            Assert.Equal("", lines[8]);
            Assert.Equal("1,2", lines[9]);
        }

        [Fact]
        public void RewritingAnUnchangedLookupFileKeepsTheExistingFile()
        {
            var path = WriteSample();
            var stamp = new DateTime(2020, 1, 1);
            File.SetLastWriteTime(path, stamp);
            WriteSample();
            // Writing the same records for the same datasets leaves the file untouched, which
            // shows in the timestamp set back just before.
            Assert.Equal(stamp, File.GetLastWriteTime(path));

            new LookupFileWriter(new ImagineMd5Utility(_file, _directory), _directory, _file)
                .Write("matchitup", new[] { 1 }, SampleRecords(), _folder);
            // With only dataset 1 the content differs, so the file is rewritten and its timestamp
            // moves.
            Assert.NotEqual(stamp, File.GetLastWriteTime(path));
        }

        [Fact]
        public void SplitWritesPcAndMobileVariants()
        {
            WriteSample();
            var pcFolder = Directory.CreateDirectory(Path.Combine(_folder, "pc")).FullName;
            var mobileFolder = Directory.CreateDirectory(Path.Combine(_folder, "mobile")).FullName;
            var split = new SplitIML(_file, _directory);
            // Each call reads matchitup.iml from the temp folder and writes matchitup.iml.bytes
            // for one platform into its own folder.
            split.SplitIMLFiles(_folder, pcFolder, Platform.PC);
            split.SplitIMLFiles(_folder, mobileFolder, Platform.Mobile);

            // This reader accepts every type and language, so any entry missing from the lists
            // below was dropped by the split.
            var reader = new IMLFileReader(Enum.GetValues(typeof(CompressionType)).Cast<CompressionType>());
            var all = new HashSet<Language>(Enum.GetValues(typeof(Language)).Cast<Language>());
            using (var pc = File.OpenRead(Path.Combine(pcFolder, "matchitup.iml.bytes")))
            using (var mobile = File.OpenRead(Path.Combine(mobileFolder, "matchitup.iml.bytes")))
            {
                Assert.Equal(new short[] { 1, 2 }, reader.RetrieveCompletedDatasetsFromIML(pc, true));
                // The PC split keeps every record except the MP3 one, and it keeps the completed
                // datasets too.
                Assert.Equal(new[] { "background", "mazel_wave", "word_cat", "palabra_gato", "word_cat_korean", "scene_bundle" },
                    reader.ReadIMLFile(pc, all).Select(e => e.MediaName));
                // The mobile split keeps the PNG, SIL and MP3 records and drops the OGG and SAB
                // ones.
                Assert.Equal(new[] { "background", "mazel_wave", "word_cat_mobile" },
                    reader.ReadIMLFile(mobile, all).Select(e => e.MediaName));
            }
        }

        [Fact]
        public void SplitCommonMediaKeepsImagesAnimationsAndThePlatformsMedia()
        {
            var source = Path.Combine(_folder, "CommonMedia.iml");
            // The MD5s are strings of one repeated character, so each entry can be told apart by
            // MD5 after the split.
            var records = new[]
            {
                new IMLFileReader.IMLEntry { MD5 = new string('a', 32), CompressionType = CompressionType.PNG },
                new IMLFileReader.IMLEntry { MD5 = new string('b', 32), CompressionType = CompressionType.OGG, Language = Language.Spanish },
                new IMLFileReader.IMLEntry { MD5 = new string('c', 32), CompressionType = CompressionType.MP3, Language = Language.Spanish },
                new IMLFileReader.IMLEntry { MD5 = new string('d', 32), CompressionType = CompressionType.SAB }
            };
            using (var writer = new BinaryWriter(File.Create(source)))
            {
                CommonMediaFile.Write(records, writer);
            }
            var destination = Path.Combine(_folder, "common.bytes");
            new SplitIML(_file, _directory).SplitFile(source, destination, Platform.Mobile);

            using (var reader = new BinaryReader(File.OpenRead(destination)))
            {
                var kept = CommonMediaFile.Read(reader).ToList();
                // Splitting for mobile keeps the PNG and the MP3 and drops the OGG and the SAB.
                // The MP3 keeps its language and its MD5.
                Assert.Equal(new[] { CompressionType.PNG, CompressionType.MP3 }, kept.Select(r => r.CompressionType));
                Assert.Equal(Language.Spanish, kept[1].Language);
                Assert.Equal(new string('c', 32), kept[1].MD5);
            }
        }

        [Fact]
        public void ReaderRejectsUnknownHeadersAndVersions()
        {
            var reader = new IMLFileReader(new[] { CompressionType.OGG });
            var languages = new HashSet<Language> { Language.English };
            // The reader checks the first four bytes: anything other than IML plus a version digit
            // throws Invalid IML loaded., and version 4 throws Unknown IML version.
            Assert.Equal("Invalid IML loaded.", Assert.Throws<Exception>(() => reader.ReadIMLFile(new MemoryStream(new byte[] { (byte)'X', (byte)'M', (byte)'L', (byte)'3' }), languages)).Message);
            Assert.Equal("Unknown IML version: 4", Assert.Throws<Exception>(() => reader.ReadIMLFile(new MemoryStream(new byte[] { (byte)'I', (byte)'M', (byte)'L', (byte)'4' }), languages)).Message);
        }

        [Fact]
        public void VersionOneRecordsHaveNoSizeAndNoCompletedDatasets()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // The version-one layout is written by hand: dataset as a short, type as a byte, name
            // as a length-prefixed string, an int this test does not check, 16 bytes, then a zero
            // byte.
            writer.Write("IML1".ToCharArray());
            writer.Write((short)5);
            writer.Write((byte)CompressionType.OGG);
            writer.Write("hello");
            writer.Write(7);
            writer.Write(new byte[16]);
            writer.Write((byte)0);
            writer.Flush();

            var reader = new IMLFileReader(new[] { CompressionType.OGG });
            // The stream is left at its end after writing and is never rewound, yet both reads see
            // the record, so the reader positions the stream itself. A version-one file has no
            // completed datasets, so null comes back.
            Assert.Null(reader.RetrieveCompletedDatasetsFromIML(stream, true));
            var entry = reader.ReadIMLFile(stream, new HashSet<Language>()).Single();
            Assert.Equal("hello", entry.MediaName);
            Assert.Equal((short?)5, entry.DataSet);
            Assert.Equal(0, entry.FileSize);
            // The 16 zero bytes read back as 32 zero hex digits, and FileSize is 0 because a
            // version-one record stores no size.
            Assert.Equal(new string('0', 32), entry.MD5);
        }

        [Fact]
        public void CompressionTypeComesFromTheFileExtension()
        {
            Assert.Equal(CompressionType.ZIP, CompressionTypeUtil.GetCompressionType("media/abc.zip"));
            // The extension match ignores case, and a path with no extension or an unknown one
            // gives null.
            Assert.Equal(CompressionType.MP3, CompressionTypeUtil.GetCompressionType("abc.MP3"));
            Assert.Null(CompressionTypeUtil.GetCompressionType("abc"));
            Assert.Null(CompressionTypeUtil.GetCompressionType("abc.unknown"));
            Assert.Equal(".ogg", CompressionType.OGG.FileExtension());
            // FileExtension gives a dotted lowercase extension, for both OGG and the lowercase zip
            // member.
            Assert.Equal(".zip", CompressionType.zip.FileExtension());
        }

        [Fact]
        public void NumberExtensionIsNoCompressionType()
        {
            // "7" parses as the value of ZIP, so such a download was taken for an archive.
            Assert.Null(CompressionTypeUtil.GetCompressionType("media/abc.7"));
            // A named extension still maps as before.
            Assert.Equal(CompressionType.JPG, CompressionTypeUtil.GetCompressionType("abc.jpg"));
        }
    }
}
