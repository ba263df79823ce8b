using Imagine.Activities.Media;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// Downloads an asset bundle (a streamed scene) and holds it as an
    /// <see cref="AssetBundleElement"/>. A failed download leaves no element; there is no stub for
    /// scenes.
    /// </summary>
    public class AssetBundleDownloader : MediaDownloader
    {
        public AssetBundleDownloader(MediaElementLoaderDependencies dependencies, AssetBundleRecord assetBundleRecord)
            : base(dependencies, assetBundleRecord)
        {
        }

        protected override void DownloadSucceeded()
        {
            MediaElement = new AssetBundleElement(WebClient.AssetBundle);
        }

        protected override void DownloadFailed()
        {
            MediaElement = null;
        }
    }
}
