/*
 * Creates audio and sprite asset managers for a media set; the sprite manager's type must be a
 * class implementing ISprite.
 */
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IAssetManagerFactory
    {
        IAudioAssetManager CreateAudioManager(IMediaSet mediaSet);
        ISpriteAssetManager<T> CreateSpriteManager<T>(IMediaSet mediaSet) where T : class, ISprite;
    }
}
