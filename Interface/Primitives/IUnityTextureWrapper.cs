using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A texture wrapper that can hand out the engine texture it wraps.
    /// </summary>
    public interface IUnityTextureWrapper
    {
        Texture InternalUnityObject { get; }
    }
}
