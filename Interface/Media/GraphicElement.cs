/*
 * Wraps a loaded texture as a media element; disposing releases the texture and clears the
 * reference, so repeat calls do nothing.
 */
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// A loaded graphic (texture).
    /// </summary>
    public class GraphicElement : MediaElement
    {
        public GraphicElement(ITexture2D texture)
        {
            Texture = texture;
        }

        public ITexture2D Texture { get; private set; }

        public override void Dispose()
        {
            if (Texture != null)
                Texture.Dispose();
            Texture = null;
        }
    }
}
