/*
 * Receives notice, keyed by URL, of each fetch starting, succeeding, failing or being retried.
 */
namespace Imagine.Interface.Framework
{
    public interface INetworkEvents
    {
        void StartedFetching(string url, RequestInfo info);
        void Success(string url);
        void Failure(string url);
        void Retrying(string url);
    }
}
