// Stand-in for the game engine's Network and NetworkPlayer (headless; written from the callers):
// there is no engine networking here, so the local player is a placeholder at the loopback address.
namespace UnityEngine
{
    public struct NetworkPlayer
    {
        private readonly string m_IpAddress;

        internal NetworkPlayer(string ipAddress)
        {
            m_IpAddress = ipAddress;
        }

        public string ipAddress
        {
            get { return m_IpAddress ?? "127.0.0.1"; }
        }
    }

    public sealed class Network
    {
        public static NetworkPlayer player
        {
            get { return new NetworkPlayer("127.0.0.1"); }
        }
    }
}
