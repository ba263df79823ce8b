/*
 * Wraps a Unity asset bundle behind the asset bundle interface and forwards lookups and loads to
 * it. Unload unloads the bundle's contents as requested and then immediately destroys the bundle
 * object, so the wrapper must not be used afterwards.
 */
using System;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityAssetBundle : IAssetBundle
    {
        private readonly AssetBundle _assetBundle;

        public UnityAssetBundle(AssetBundle assetBundle)
        {
            _assetBundle = assetBundle;
        }

        public bool Contains(string name)
        {
            return _assetBundle.Contains(name);
        }

        public UnityEngine.Object Load(string name, Type type)
        {
            return _assetBundle.LoadAsset(name, type);
        }

        public UnityEngine.Object[] LoadAll()
        {
            return _assetBundle.LoadAllAssets();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _assetBundle.Unload(unloadAllLoadedObjects);
            UnityEngine.Object.DestroyImmediate(_assetBundle);
        }
    }
}
