// Stand-in helper for the game engine's image loading/saving (headless): PNG is read and written for real
// (8-bit, non-interlaced); for other images (JPEG ...) only the size is read and the pixels stay blank.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class ImageCodec
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>Reads an image; pixels are bottom row first. False when the bytes are no known image.</summary>
        internal static bool Decode(byte[] bytes, out int width, out int height, out Color32[] pixels)
        {
            width = 0;
            height = 0;
            pixels = null;
            if (bytes == null || bytes.Length < 24)
            {
                return false;
            }
            if (IsPng(bytes))
            {
                try
                {
                    if (DecodePng(bytes, out width, out height, out pixels))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    pixels = null;
                }
                // A PNG that DecodePng cannot read (bit depth other than 8, interlaced, or
                // damaged) still succeeds here with the header's size and blank pixels, whereas
                // Unity decodes such images.
                width = ReadBigEndian(bytes, 16);
                height = ReadBigEndian(bytes, 20);
                pixels = new Color32[width * height];
                return width > 0 && height > 0;
            }
            if (bytes[0] == 0xFF && bytes[1] == 0xD8 && ReadJpegSize(bytes, out width, out height))
            {
                pixels = new Color32[width * height];
                return true;
            }
            return false;
        }

        private static bool IsPng(byte[] bytes)
        {
            for (int i = 0; i < PngSignature.Length; i++)
            {
                if (bytes[i] != PngSignature[i])
                {
                    return false;
                }
            }
            return true;
        }

        private static int ReadBigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        private static bool ReadJpegSize(byte[] b, out int width, out int height)
        {
            width = 0;
            height = 0;
            int i = 2;
            while (i + 9 < b.Length)
            {
                if (b[i] != 0xFF)
                {
                    i++;
                    continue;
                }
                byte marker = b[i + 1];
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) || marker == 0xFF)
                {
                    i += marker == 0xFF ? 1 : 2;
                    continue;
                }
                int length = (b[i + 2] << 8) | b[i + 3];
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame)
                {
                    height = (b[i + 5] << 8) | b[i + 6];
                    width = (b[i + 7] << 8) | b[i + 8];
                    return width > 0 && height > 0;
                }
                i += 2 + length;
            }
            return false;
        }

        private static bool DecodePng(byte[] bytes, out int width, out int height, out Color32[] pixels)
        {
            width = 0;
            height = 0;
            pixels = null;
            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null;
            byte[] paletteAlpha = null;
            var idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= bytes.Length)
            {
                int length = ReadBigEndian(bytes, pos);
                string type = System.Text.Encoding.ASCII.GetString(bytes, pos + 4, 4);
                int data = pos + 8;
                if (type == "IHDR")
                {
                    width = ReadBigEndian(bytes, data);
                    height = ReadBigEndian(bytes, data + 4);
                    bitDepth = bytes[data + 8];
                    colorType = bytes[data + 9];
                    interlace = bytes[data + 12];
                }
                else if (type == "PLTE")
                {
                    palette = new byte[length];
                    Buffer.BlockCopy(bytes, data, palette, 0, length);
                }
                else if (type == "tRNS")
                {
                    paletteAlpha = new byte[length];
                    Buffer.BlockCopy(bytes, data, paletteAlpha, 0, length);
                }
                else if (type == "IDAT")
                {
                    idat.Write(bytes, data, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos = data + length + 4;
            }
            if (width <= 0 || height <= 0 || bitDepth != 8 || interlace != 0)
            {
                return false;
            }
            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return false;
            }
            int stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0;
                while (read < raw.Length)
                {
                    int n = z.Read(raw, read, raw.Length - read);
                    if (n <= 0)
                    {
                        return false;
                    }
                    read += n;
                }
            }
            var prior = new byte[stride];
            var line = new byte[stride];
            pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int filter = raw[y * (stride + 1)];
                Buffer.BlockCopy(raw, y * (stride + 1) + 1, line, 0, stride);
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= channels ? line[x - channels] : 0;
                    int b = prior[x];
                    int c = x >= channels ? prior[x - channels] : 0;
                    int v = line[x];
                    switch (filter)
                    {
                        case 1: v += a; break;
                        case 2: v += b; break;
                        case 3: v += (a + b) / 2; break;
                        case 4: v += Paeth(a, b, c); break;
                    }
                    line[x] = (byte)v;
                }
                // The engine's rows run bottom to top.
                int row = (height - 1 - y) * width;
                for (int x = 0; x < width; x++)
                {
                    int i = x * channels;
                    Color32 p;
                    switch (colorType)
                    {
                        case 0:
                            p = new Color32(line[i], line[i], line[i], 255);
                            break;
                        case 2:
                            p = new Color32(line[i], line[i + 1], line[i + 2], 255);
                            break;
                        case 3:
                            int k = line[i];
                            byte alpha = paletteAlpha != null && k < paletteAlpha.Length ? paletteAlpha[k] : (byte)255;
                            p = palette != null && k * 3 + 2 < palette.Length
                                ? new Color32(palette[k * 3], palette[k * 3 + 1], palette[k * 3 + 2], alpha)
                                : new Color32(0, 0, 0, alpha);
                            break;
                        case 4:
                            p = new Color32(line[i], line[i], line[i], line[i + 1]);
                            break;
                        default:
                            p = new Color32(line[i], line[i + 1], line[i + 2], line[i + 3]);
                            break;
                    }
                    pixels[row + x] = p;
                }
                var swap = prior;
                prior = line;
                line = swap;
            }
            return true;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc)
            {
                return a;
            }
            return pb <= pc ? b : c;
        }

        /// <summary>Writes an 8-bit RGBA PNG; pixels are bottom row first.</summary>
        internal static byte[] EncodePng(int width, int height, Color32[] pixels)
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 p = pixels[y * width + x];
                    raw.WriteByte(p.r);
                    raw.WriteByte(p.g);
                    raw.WriteByte(p.b);
                    raw.WriteByte(p.a);
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            var output = new MemoryStream();
            output.Write(PngSignature, 0, PngSignature.Length);
            var header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(output, "IHDR", header);
            WriteChunk(output, "IDAT", compressed.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        private static void WriteBigEndian(byte[] b, int at, int value)
        {
            b[at] = (byte)(value >> 24);
            b[at + 1] = (byte)(value >> 16);
            b[at + 2] = (byte)(value >> 8);
            b[at + 3] = (byte)value;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBigEndian(head, 0, data.Length);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            Buffer.BlockCopy(typeBytes, 0, head, 4, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc32(typeBytes, 0xFFFFFFFFu);
            crc = Crc32(data, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteBigEndian(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        private static uint[] s_crcTable;

        private static uint Crc32(byte[] data, uint crc)
        {
            if (s_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_crcTable = table;
            }
            foreach (byte b in data)
            {
                crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
