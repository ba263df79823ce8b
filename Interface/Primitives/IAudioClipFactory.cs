/*
 * Creates clips asynchronously from encoded bytes, or directly from raw bytes and a format.
 */
using QuaviTix.Tasks;

namespace Imagine.Interface.Primitives
{
    public interface IAudioClipFactory
    {
        Task<IAudioClip> Create(byte[] oggBytes, string audioType);
        IAudioClip Create(byte[] bytes, int channels, int frequency);
    }
}
