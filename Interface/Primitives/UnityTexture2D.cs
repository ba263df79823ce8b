/*
 * Adapts an engine Texture2D to ITexture2D by forwarding every pixel read and write straight to
 * the wrapped texture, while the base UnityTexture receives the same texture and the ownership
 * flag. Writes through SetPixels32 or SetPixels change only the texture's CPU-side pixel copy
 * until Apply uploads them to the GPU.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Wraps an engine texture whose pixels can be read and written.
    /// </summary>
    public class UnityTexture2D : UnityTexture, ITexture2D
    {
        /// <summary>
        /// The same texture that is handed to the base, kept as its Texture2D type so the pixel
        /// methods can reach it.
        /// </summary>
        private readonly Texture2D _texture2D;

        public UnityTexture2D(Texture2D texture, bool takeOwnership = true)
            : base(texture, takeOwnership)
        {
            _texture2D = texture;
        }

        /// <summary>
        /// A new blank texture, owned by this wrapper.
        /// </summary>
        public UnityTexture2D(int width, int height, TextureFormat format, bool mipmap)
            : this(new Texture2D(width, height, format, mipmap))
        {
        }

        public Color32[] GetPixels32()
        {
            return _texture2D.GetPixels32();
        }

        public void SetPixels32(Color32[] colors)
        {
            _texture2D.SetPixels32(colors);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            return _texture2D.GetPixels(x, y, blockWidth, blockHeight);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            _texture2D.SetPixels(x, y, blockWidth, blockHeight, colors);
        }

        public void Apply()
        {
            _texture2D.Apply();
        }
    }
}
