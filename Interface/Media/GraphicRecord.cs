namespace Imagine.Interface.Media
{
    /// <summary>
    /// A graphic (texture) item of a media set.
    /// </summary>
    public class GraphicRecord : MediaRecord
    {
        public GraphicRecord(int priority, string name, string md5Url, int fileSize)
            : base(MediaType.Graphic, priority, name, md5Url, fileSize)
        {
        }
    }
}
