/*
 * Wraps an asset bundle: check for a named asset, load it by type, and unload.
 */
using System;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IAssetBundle
    {
        bool Contains(string name);
        UnityEngine.Object Load(string name, Type type);
        void Unload(bool unloadAllLoadedObjects);
    }
}
