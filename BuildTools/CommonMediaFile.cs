/*
 * Reads and writes the headerless 18-byte record format of CommonMedia files: 16 MD5 bytes, one
 * compression-type byte and one language byte. Read and Write mirror each other, and the MD5 goes
 * between raw bytes and lowercase hex.
 */
using System.Collections.Generic;
using System.IO;
using Imagine.Activities;
using QuaviTix;

namespace Imagine.BuildTools
{
    public class CommonMediaFile
    {
        public static IEnumerable<IMLFileReader.IMLEntry> Read(BinaryReader binaryReader)
        {
            // Capacity is estimated from the length divided by the 18-byte record size, e.g. 1800
            // bytes gives 100.
            var mediaLookupRecords = new List<IMLFileReader.IMLEntry>((int) (binaryReader.BaseStream.Length / 18));
            while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
            {
                var md5AsBytes = binaryReader.ReadBytes(16);
                var cpt1 = binaryReader.ReadByte();
                var languageValue = binaryReader.ReadByte();
                // A language byte of 0 becomes null; no other IMLEntry fields are present in this
                // format.
                mediaLookupRecords.Add(new IMLFileReader.IMLEntry
                {
                    MD5 = System.BitConverter.ToString(md5AsBytes).Replace("-", "").ToLowerInvariant(),
                    CompressionType = (CompressionType)cpt1,
                    Language = languageValue != 0 ? (Language?)languageValue : null
                });
            }
            return mediaLookupRecords;
        }

        public static void Write(IEnumerable<IMLFileReader.IMLEntry> medias, BinaryWriter binaryWriter)
        {
            foreach (var media in medias)
            {
                binaryWriter.Write(LookupFileWriter.ConvertHexStringToByteArray(media.MD5));
                binaryWriter.Write((byte)media.CompressionType);
                // A null language is written as 0, which Read turns back into null.
                binaryWriter.Write((byte)(media.Language ?? 0));
            }
        }
    }
}
