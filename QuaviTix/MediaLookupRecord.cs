/*
 * Holds one media entry for LookupFileWriter; a DataSet of -32768 and a Language of null or 0 are
 * written as none, and HasCuePoints is never written.
 */
namespace QuaviTix
{
    public class MediaLookupRecord
    {
        public short DataSet { get; set; }

        public CompressionType CompressionType { get; set; }

        public string MediaName { get; set; }

        public int Priority { get; set; }

        public string Md5 { get; set; }

        public int? Language { get; set; }

        public bool HasCuePoints { get; set; }

        public int FileSize { get; set; }
    }
}
