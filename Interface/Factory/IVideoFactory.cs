/*
 * Creates a video sprite for a named video in a media set, using the audio manager.
 */
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IVideoFactory
    {
        IVideo Create(IAudioManager audioManager, IMediaSet mediaSet, string videoName, ISprite parent = null);
    }
}
