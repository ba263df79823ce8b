
/*
 * Stands in as a network player whose IpAddress and Impl are never assigned, so both read as null.
 */
namespace Imagine.Activities
{
    public class NoopNetworkPlayer : INetworkPlayer
    {
        public NoopNetworkPlayer()
        {
        }

        public string IpAddress { get; private set; }
        public object Impl { get; private set; }
    }
}
