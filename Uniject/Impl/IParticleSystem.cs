using Imagine.Interface.Primitives;
using Color = UnityEngine.Color;

namespace Uniject.Impl
{
    /// <summary>
    /// The engine's particle system on a game object: it emits while playing, in a colour, drawn
    /// by its renderer. The particle-system sprite controller works through it.
    /// </summary>
    public interface IParticleSystem
    {
        void Play();
        void Stop();
        bool IsPlaying();
        Color Color { get; set; }
        IRenderer Renderer { get; }
    }
}
