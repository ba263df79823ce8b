using System;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A texture shared by materials. ReferenceCount counts the users so the last one can free it.
    /// </summary>
    public interface ITexture : IDisposable
    {
        int Width { get; }
        int Height { get; }
        TextureWrapMode WrapMode { get; set; }
        FilterMode FilterMode { get; set; }
        int ReferenceCount { get; set; }
    }
}
