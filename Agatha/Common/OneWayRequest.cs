namespace Agatha.Common
{
    /// <summary>
    /// Base of a request that gets no response.
    /// </summary>
    public abstract class OneWayRequest
    {
    }
}
