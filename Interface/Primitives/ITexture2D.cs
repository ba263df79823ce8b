using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A texture whose pixels can be read and written; changes show after <see cref="Apply"/>.
    /// </summary>
    public interface ITexture2D : ITexture
    {
        Color32[] GetPixels32();
        void SetPixels32(Color32[] colors);
        Color[] GetPixels(int x, int y, int blockWidth, int blockHeight);
        void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors);
        void Apply();
    }
}
