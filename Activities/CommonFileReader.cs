/*
 * Parses a stream of fixed 18-byte records into IML entries: a 16-byte MD5, then a compression
 * byte, then a language byte. Only entries with no language or Language.All, and with one of five
 * compression types, are kept. Records are read until the stream position reaches its length.
 */
using System.Collections.Generic;
using System.IO;
using Imagine.Framework.ServerCommunication;
using QuaviTix;
using System;

namespace Imagine.Activities
{
    using System.Linq;

    public class CommonFileReader 
    {
        public CommonFileReader()
        {
        }

        public IEnumerable<IMLFileReader.IMLEntry> Read(Stream stream)
        {
            using (BinaryReader sr = new BinaryReader(stream))
            {
                List<IMLFileReader.IMLEntry> commonMediaList = new List<IMLFileReader.IMLEntry>();
                // Needs a seekable stream because Position and Length are read on every pass; a
                // trailing partial record makes ReadByte throw EndOfStreamException.
                while (stream.Position < stream.Length)
                {
                    byte[] md5Binary = sr.ReadBytes(16);
                    byte compression = sr.ReadByte();
                    byte languageID = sr.ReadByte();

                    CommonMedia cm = new CommonMedia
                    {
                        MD5 = BitConverter.ToString(md5Binary).Replace("-", string.Empty).ToLowerInvariant(),
                        CompressionTypeID = compression,
                        LanguageID = languageID
                    };

                    var imlEntry = cm.ToIMLEntry();
                    if (!imlEntry.Language.HasValue || imlEntry.Language == Language.All)
                    {
                        if (imlEntry.CompressionType == CompressionType.mp3 ||
                            imlEntry.CompressionType == CompressionType.mp4 ||
                            imlEntry.CompressionType == CompressionType.Other ||
                            imlEntry.CompressionType == IMLFile.AudioCompressionType ||
                            imlEntry.CompressionType == IMLFile.VideoCompressionType)
                        {
                            commonMediaList.Add(imlEntry);
                        }
                    }
				}

                // The list is fully built before the using block disposes the reader, which also
                // closes the stream.
                return commonMediaList;
            }
        }
    }
}
