/*
 * Creates a button sprite from a normal media name; the highlight name, depressed name and parent
 * are optional and null by default.
 */
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IButtonFactory
    {
        IButtonSprite Create(IMediaSet mediaSet, string mediaNameNormal, string mediaNameHighlight = null, string mediaNameDepressed = null, ISprite parentSprite = null);
    }
}
