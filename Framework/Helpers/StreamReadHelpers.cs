/*
 * Reads fixed-size values from a stream, using a single Read call for each. The text reads decode
 * UTF-8 and return null when fewer bytes arrive than were asked for, while the numeric reads throw
 * IOException. Either way, a short result from that one call counts as the end of the data.
 */
using System;
using System.IO;
using System.Text;
using Imagine.Interface.Framework;
using Uniject;

namespace Imagine.Framework.Helpers
{
    public class StreamReadHelpers 
    {

        public static string ReadTag(Stream stream)
        {
            byte[] tagBuffer = new byte[4];
            int read = stream.Read(tagBuffer, 0, tagBuffer.Length);
            if (read != tagBuffer.Length)
            {
                return null;
            }
            // Decodes exactly four bytes as UTF-8.
            return Encoding.UTF8.GetString(tagBuffer, 0, tagBuffer.Length);
        }

        public static string ReadString(Stream stream, uint length)
        {
            // A length of zero reads nothing and returns an empty string.
            byte[] stringBuffer = new byte[length];
            int read = stream.Read(stringBuffer, 0, stringBuffer.Length);
            if (read != stringBuffer.Length)
            {
                return null;
            }
            return Encoding.UTF8.GetString(stringBuffer, 0, stringBuffer.Length);
        }

        public static ushort ReadUnsignedShortFromSingleByte(Stream stream)
        {
            byte[] intBuffer = new byte[1];
            int read = stream.Read(intBuffer, 0, intBuffer.Length);
            if (read != intBuffer.Length)
            {
                throw new IOException("EOF reached before expected.");
            }
            // Widens one byte, giving a value from 0 to 255.
            return (ushort)intBuffer[0];
        }

        public static ushort ReadUnsignedShort(Stream stream)
        {
            byte[] intBuffer = new byte[2];
            int read = stream.Read(intBuffer, 0, intBuffer.Length);
            if (read != intBuffer.Length)
            {
                throw new IOException("EOF reached before expected.");
            }
            // BitConverter uses the machine's byte order, so the data must match it; on
            // little-endian hosts the first byte read is the low byte.
            return BitConverter.ToUInt16(intBuffer, 0);
        }

        public static uint ReadUnsignedInt(Stream stream)
        {
            byte[] intBuffer = new byte[4];
            int read = stream.Read(intBuffer, 0, intBuffer.Length);
            if (read != intBuffer.Length)
            {
                throw new IOException("EOF reached before expected.");
            }
            return BitConverter.ToUInt32(intBuffer, 0);
        }

        public static int ReadInt(Stream stream)
        {
            byte[] intBuffer = new byte[4];
            int read = stream.Read(intBuffer, 0, intBuffer.Length);
            if (read != intBuffer.Length)
            {
                throw new IOException("EOF reached before expected.");
            }
            // Same single-read rule as above, with the four bytes read as a signed value in
            // machine byte order.
            return BitConverter.ToInt32(intBuffer, 0);
        }
    }
}
