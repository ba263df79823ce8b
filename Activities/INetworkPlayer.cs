/*
 * A connected player, with its IP address and an untyped implementation object.
 */
namespace Imagine.Activities
{
    public interface INetworkPlayer
    {
        string IpAddress { get; }
        object Impl { get; }
    }
}
