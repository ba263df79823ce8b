/*
 * Creates a particle system sprite, optionally from a named media asset, under an optional parent.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IParticleSystemFactory
    {
        IParticleSystem Create(ISprite parent = null);
        IParticleSystem Create(string mediaName, ISprite parent = null);
    }
}
