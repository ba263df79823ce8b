/*
 * Creates a sound channel identified by the given name.
 */
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Factory
{
    public interface ISoundChannelFactory
    {
        ISoundChannel Create(string name);
    }
}
