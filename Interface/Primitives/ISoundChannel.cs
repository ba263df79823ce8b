using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A channel audio plays on: the audio source it drives. Disposing releases the channel.
    /// </summary>
    public interface ISoundChannel : IDisposable
    {
        IAudioSource AudioSource { get; }
    }
}
