namespace Imagine.Interface.Media
{
    /// <summary>
    /// One media item of a media set as the IML file lists it: its name, download priority, the
    /// MD5-based file name it is fetched and cached under, and its size. A stubbed record stands in
    /// for media that is missing from the set.
    /// </summary>
    public abstract class MediaRecord
    {
        protected MediaRecord(MediaType mediaType, int priority, string name, string md5Url, int fileSize)
        {
            MediaType = mediaType;
            Priority = priority;
            Name = name;
            Md5Url = md5Url;
            FileSize = fileSize;
        }

        public MediaType MediaType { get; private set; }

        /// <summary>
        /// Download priority; records below 0 are not pre-downloaded.
        /// </summary>
        public int Priority { get; private set; }

        public string Name { get; private set; }

        public string Md5Url { get; private set; }

        public int FileSize { get; private set; }

        /// <summary>
        /// True when the record is a placeholder for missing media.
        /// </summary>
        public bool IsStubbed { get; set; }
    }
}
