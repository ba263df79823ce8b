namespace Agatha.Common
{
    /// <summary>
    /// Base of every request sent to the engine in a batch; each has a matching Response.
    /// </summary>
    public abstract class Request
    {
    }
}
