using Imagine.Interface.Primitives;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// A loaded asset bundle (a streamed scene). UnloadBundle frees the bundle's assets.
    /// </summary>
    public class AssetBundleElement : MediaElement
    {
        public AssetBundleElement(IAssetBundle assetBundle)
        {
            AssetBundle = assetBundle;
        }

        public IAssetBundle AssetBundle { get; private set; }

        public void UnloadBundle()
        {
            if (AssetBundle != null)
                AssetBundle.Unload(true);
        }

        public override void Dispose()
        {
            UnloadBundle();
            AssetBundle = null;
        }
    }
}
