/*
 * Engine-side particle system control: its actual size, and starting or stopping playback.
 */
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Framework
{
    public interface IParticleSystemController : ISpriteController
    {
        float ActualWidth { get; }
        float ActualHeight { get; }
        void Play();
        void Stop();
    }
}
