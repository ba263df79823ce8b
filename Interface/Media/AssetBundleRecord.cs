namespace Imagine.Interface.Media
{
    /// <summary>
    /// An asset bundle item of a media set (a streamed scene).
    /// </summary>
    public class AssetBundleRecord : MediaRecord
    {
        public AssetBundleRecord(int priority, string name, string md5Url, int fileSize)
            : base(MediaType.AssetBundle, priority, name, md5Url, fileSize)
        {
        }
    }
}
