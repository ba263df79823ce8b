/*
 * Wraps a Unity NetworkPlayer so it can be passed around as an INetworkPlayer: IpAddress reads
 * straight from the wrapped player, and Impl returns the player itself as an object.
 */
using UnityEngine;


namespace Imagine.Activities
{
    public class UnityNetworkPlayer : INetworkPlayer
    {
        private readonly NetworkPlayer _player;

        public UnityNetworkPlayer(NetworkPlayer player)
        {
            _player = player;
        }

        public string IpAddress
        {
            get { return _player.ipAddress; }
        }

        public object Impl
        {
            get { return _player; }
        }
    }
}
