using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    /// <summary>
    /// An audio source on a game object of its own, named after the channel. Disposing destroys
    /// the game object, and the audio source with it.
    /// </summary>
    public class UnitySoundChannel : ISoundChannel
    {
        private readonly GameObjectBase _gameObject;

        public UnitySoundChannel(GameObjectBase gameObject, string name)
        {
            _gameObject = gameObject;
            _gameObject.Name = name;
            AudioSource = _gameObject.Component<IAudioSource>();
        }

        public IAudioSource AudioSource { get; private set; }

        public void Dispose()
        {
            _gameObject.Destroy();
        }
    }
}
