using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnitySoundChannelFactory : ISoundChannelFactory
    {
        private readonly IGameObjectFactory _gameObjectFactory;

        public UnitySoundChannelFactory(IGameObjectFactory gameObjectFactory)
        {
            _gameObjectFactory = gameObjectFactory;
        }

        /// <summary>
        /// Every call makes a new channel, even for a name already used.
        /// </summary>
        public ISoundChannel Create(string name)
        {
            return new UnitySoundChannel(_gameObjectFactory.Create(), name);
        }
    }
}
