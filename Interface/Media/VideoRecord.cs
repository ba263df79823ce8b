namespace Imagine.Interface.Media
{
    /// <summary>
    /// A video item of a media set.
    /// </summary>
    public class VideoRecord : MediaRecord
    {
        public VideoRecord(int priority, string name, string md5Url, int fileSize)
            : base(MediaType.Video, priority, name, md5Url, fileSize)
        {
        }
    }
}
