namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A media server URL and its priority.
    /// </summary>
    public class MediaServer
    {
        public string Url { get; set; }
        public byte Priority { get; set; }
    }
}
