using System;
using System.Text;
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// A loaded animation. Its data is a tar archive holding the frame layout (a .json file), the
    /// frame atlas image and optionally a sound. The layout text is read here; the image and sound
    /// need the engine to decode, so they stay unset (null) in this build, as when the archive
    /// has none.
    /// </summary>
    public class AnimationElement : MediaElement
    {
        private const int TarBlockSize = 512;

        private readonly ITarAnimationParser _tarAnimationParser;
        private readonly IStub _stub;

        public AnimationElement(ITarAnimationParser tarAnimationParser, byte[] data, IStub stub)
        {
            _tarAnimationParser = tarAnimationParser;
            _stub = stub;
            Data = data;
            JsonText = ReadEntry(data, ".json", bytes => Encoding.UTF8.GetString(bytes));
            // The frames are drawn from the atlas image the archive carries.
            Texture = ReadEntry(data, ".png", bytes =>
            {
                var atlas = new UnityEngine.Texture2D(2, 2);
                atlas.LoadImage(bytes);
                return (ITexture2D)new UnityTexture2D(atlas);
            });
        }

        public byte[] Data { get; private set; }

        /// <summary>
        /// The frame layout, or null when the archive has no .json entry.
        /// </summary>
        public string JsonText { get; private set; }

        public ITexture2D Texture { get; private set; }

        public IAudioClip AudioClip { get; private set; }

        public override void Dispose()
        {
            if (Texture != null)
                Texture.Dispose();
            if (AudioClip != null)
                AudioClip.Dispose();
            Texture = null;
            AudioClip = null;
            Data = null;
        }

        /// <summary>
        /// Walks the tar headers (name at 0, octal size at 124) and returns the first .json entry
        /// as UTF-8 text.
        /// </summary>
        /// <summary>
        /// The first archive entry whose name ends with the extension, read by the given function.
        /// </summary>
        private static T ReadEntry<T>(byte[] data, string extension, Func<byte[], T> read) where T : class
        {
            if (data == null)
                return null;

            var offset = 0;
            while (offset + TarBlockSize <= data.Length)
            {
                var name = ReadString(data, offset, 100);
                if (name.Length == 0)
                    break;

                var size = ReadOctal(data, offset + 124, 12);
                var contentOffset = offset + TarBlockSize;
                if (size < 0 || contentOffset + size > data.Length)
                    break;

                if (name.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                {
                    var entry = new byte[size];
                    Array.Copy(data, contentOffset, entry, 0, (int)size);
                    return read(entry);
                }

                offset = contentOffset + (int)((size + TarBlockSize - 1) / TarBlockSize) * TarBlockSize;
            }
            return null;
        }

        private static string ReadString(byte[] data, int offset, int length)
        {
            var end = offset;
            while (end < offset + length && data[end] != 0)
                end++;
            return Encoding.ASCII.GetString(data, offset, end - offset).Trim();
        }

        private static long ReadOctal(byte[] data, int offset, int length)
        {
            long value = 0;
            for (var i = offset; i < offset + length; i++)
            {
                var c = data[i];
                if (c == 0 || c == ' ')
                {
                    if (value > 0)
                        break;
                    continue;
                }
                if (c < '0' || c > '7')
                    return -1;
                value = value * 8 + (c - '0');
            }
            return value;
        }
    }
}
