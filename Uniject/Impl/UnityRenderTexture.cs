/*
 * Wraps a new Unity RenderTexture of the given width, height and depth as a texture.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityRenderTexture : UnityTexture
    {
        public UnityRenderTexture(int width, int height, int depth)
            : base(new RenderTexture(width, height, depth)) { }
    }
}
