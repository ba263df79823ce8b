/*
 * Creates a particle system controller, either plain or from a named media asset.
 */
using Imagine.Interface.Framework;

namespace Imagine.Interface.Factory
{
    public interface IParticleSystemControllerFactory
    {
        IParticleSystemController Create();
        IParticleSystemController Create(string mediaName);
    }
}
