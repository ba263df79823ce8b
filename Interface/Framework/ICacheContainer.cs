/*
 * Stores bytes under a path and looks up the cached file path.
 */
namespace Imagine.Interface.Framework
{
    public interface ICacheContainer
    {
        bool TryGetFilePath(string path, out string finalPath);
        bool Cache(string path, byte[] bytes);
    }
}
