/*
 * Server contract with a running toggle and callbacks for initialization, player connect and
 * disconnect.
 */
namespace Imagine.Activities
{
    public interface INetworkServer
    {
        void ToggleRunning();
        void OnPlayerConnected(INetworkPlayer player);
        void OnPlayerDisconnected(INetworkPlayer player);
        void OnServerInitialized();
    }
}
