namespace Imagine.Interface.Network
{
    /// <summary>
    /// Named by a using alias in the log transmitter; nothing is called on it.
    /// </summary>
    public class HttpStatusCode
    {
    }
}
