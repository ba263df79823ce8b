/*
 * Creates a movie plugin on a game object from a texture and a URL or bytes.
 */
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Framework
{
    public interface IMoviePluginFactory
    {
        IMoviePlugin Create(GameObjectBase gameObject, IMovieTexture movieTexture, string url, byte[] data);
    }
}
