/*
 * Loads a bundled texture from the embedded path into a GraphicElement the first time Load runs.
 * Every Load ends by firing the completion event through the base class.
 */
using Imagine.Activities.Media;
using Imagine.Interface.Media;

namespace Imagine.Activities.Media
{
    public class EmbeddedGraphicLoader : EmbeddedMediaLoader
    {
        public EmbeddedGraphicLoader(MediaElementLoaderDependencies dependencies, GraphicRecord graphicRecord)
            : base(dependencies, graphicRecord)
        {
        }

        public override void Load()
        {
            if (!CheckDownloadStatus())
            {
                var texture = ResourceLoader.LoadTexture2D(EmbeddedPath);
                MediaElement = new GraphicElement(texture);
            }

            base.Load();
        }
    }
}
