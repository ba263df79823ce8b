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

        /// <summary>
        /// Nothing polls a scene's loader (the scene waits for its level, not its bundle), so the
        /// bundle is taken as soon as its download is over.
        /// </summary>
        protected override void HandleDownloadResult()
        {
            base.HandleDownloadResult();
            CheckDownloadStatus();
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
