
/*
 * Exposes two default local paths as strings, one of them for media.
 */
namespace Imagine.Interface.Media
{
    public interface IMediaPathResolver
    {
        string DefaultLocalMediaPath { get; }
        string DefaultLocalPath { get; }
    }
}
