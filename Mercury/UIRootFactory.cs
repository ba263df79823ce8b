using UnityEngine;
using IInstantiator = Imagine.Interface.IInstantiator;

namespace Imagine.Mercury
{
    /// <summary>
    /// Makes the scene's NGUI root from the asset loader's UI root prefab. It goes through the
    /// instantiator, so the root's scripts are injected like the rest of the scene.
    /// </summary>
    public class UIRootFactory : IUIRootFactory
    {
        private readonly IAssetLoader _assetLoader;
        private readonly IInstantiator _instantiator;

        public UIRootFactory(IAssetLoader assetLoader, IInstantiator instantiator)
        {
            _assetLoader = assetLoader;
            _instantiator = instantiator;
        }

        public GameObject Create()
        {
            return _instantiator.Instantiate(_assetLoader.UIRootPrefab);
        }
    }
}
