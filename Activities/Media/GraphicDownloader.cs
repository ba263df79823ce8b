using Imagine.Interface.Media;

namespace Imagine.Activities.Media
{
    /// <summary>
    /// Downloads a graphic from the media servers; a graphic that cannot be had shows the stub's.
    /// </summary>
    public class GraphicDownloader : MediaDownloader
    {
        public GraphicDownloader(MediaElementLoaderDependencies dependencies, GraphicRecord graphicRecord)
            : base(dependencies, graphicRecord)
        {
        }

        protected override void DownloadSucceeded()
        {
            MediaElement = new GraphicElement(WebClient.Texture);
        }

        protected override void DownloadFailed()
        {
            MediaElement = Stub.GraphicElementLoader.MediaElement;
            SharesMediaElement = true;
        }
    }
}
