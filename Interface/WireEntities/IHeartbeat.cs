namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// The periodic keep-alive sent to the server. Nothing is called through it.
    /// </summary>
    public interface IHeartbeat
    {
    }
}
