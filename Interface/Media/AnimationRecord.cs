namespace Imagine.Interface.Media
{
    /// <summary>
    /// An animation item of a media set (its frames and timing data).
    /// </summary>
    public class AnimationRecord : MediaRecord
    {
        public AnimationRecord(int priority, string name, string md5Url, int fileSize)
            : base(MediaType.Animation, priority, name, md5Url, fileSize)
        {
        }
    }
}
