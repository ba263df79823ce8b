namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A network request being tracked: its URL, what it fetches, its size and how far along it
    /// is (0 to 1).
    /// </summary>
    public class RequestInfo
    {
        public string Url { get; set; }
        public NetworkFetchType FetchType { get; set; }
        public int Size { get; set; }
        public virtual float Progress { get; set; }
    }
}
