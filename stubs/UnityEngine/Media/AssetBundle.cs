// Stand-in for the game engine's AssetBundle: headless, written from the callers.
// The engine's bundle format cannot be read here, so no bundle is ever made (WWW.assetBundle is null).
using System;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private AssetBundle()
        {
        }

        public bool Contains(string name)
        {
            return false;
        }

        public Object LoadAsset(string name, Type type)
        {
            return null;
        }

        public Object[] LoadAllAssets()
        {
            return new Object[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
