/*
 * Material with a main texture, a color, a shader set by string, and disposal tracking.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IMaterial
    {
        ITexture MainTexture { get; set; }
        void SetShader(string shaderUri);
        Color Color { get; set; }
        bool IsDisposed { get; }
        void Dispose();
    }
}
