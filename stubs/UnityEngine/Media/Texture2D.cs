// Stand-in for the game engine's Texture2D: headless, written from the callers.
// Pixels are kept in memory (bottom row first, as the engine has them); a texture with no image is blank.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps one pixel grid per texture, stored row by row. GetPixel wraps or clamps coordinates by
    /// wrapMode, while SetPixel drops writes that fall outside the grid.
    /// </summary>
    public sealed class Texture2D : Texture
    {
        private Color32[] _pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipmap argument is ignored and only the full-size level is kept, while the engine
        /// also builds a mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            this.format = format;
            _pixels = new Color32[m_Width * m_Height];
        }

        /// <summary>
        /// This is internal here, while the engine's Texture2D.format is public.
        /// </summary>
        internal TextureFormat format { get; private set; }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            else
            {
                x = Math.Min(Math.Max(x, 0), m_Width - 1);
                y = Math.Min(Math.Max(y, 0), m_Height - 1);
            }
            return y * m_Width + x;
        }

        public Color GetPixel(int x, int y)
        {
            if (_pixels.Length == 0)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            return _pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
            {
                return;
            }
            _pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, m_Width, m_Height);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
                }
            }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, m_Width, m_Height, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
                }
            }
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])_pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < _pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, _pixels, _pixels.Length);
        }

        /// <summary>Nothing is uploaded anywhere; the pixels are already in place.</summary>
        public void Apply()
        {
        }

        /// <summary>Nothing is rendered, so the screen reads as opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    SetPixel(destX + i, destY + j, new Color(0f, 0f, 0f, 1f));
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            return ImageCodec.EncodePng(m_Width, m_Height, _pixels);
        }

        /// <summary>Replaces size and pixels with the image; false (and left as it was) when the bytes are no image.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color32[] pixels;
            if (!ImageCodec.Decode(data, out w, out h, out pixels))
            {
                return false;
            }
            m_Width = w;
            m_Height = h;
            _pixels = pixels;
            return true;
        }
    }
}
