/*
 * Caches a byte array at a given path and returns a bool result.
 */
using Imagine.Activities.Media;
using QuaviTix.Tasks;

namespace Imagine.Activities.Media
{
    public interface IMediaCacher
    {
        bool Cache(string path, byte[] bytes);
    }
}
