
/*
 * Fills the network server role with methods that do nothing: toggling, connection callbacks and
 * initialization change no state and raise nothing.
 */
namespace Imagine.Activities
{
    public class NoopNetworkServer : INetworkServer
    {
        public NoopNetworkServer()
        {
        }

        public void ToggleRunning()
        {
        }

        public void OnPlayerConnected(INetworkPlayer player)
        {
        }

        public void OnPlayerDisconnected(INetworkPlayer player)
        {
        }

        public void OnServerInitialized()
        {
        }
    }
}
