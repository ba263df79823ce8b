using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Imagine.Activities.Media.AudioFiles
{
	/// <summary>
	/// An Ogg Vorbis file. The cue JSON is the Vorbis comment whose value is a JSON object
	/// ({"cues":[...]}); a file without one has no cue points.
	/// </summary>
	public class OggFile : IAudioFile
	{
		public string CueJson { get; private set; }
		public List<CuePoint> CuePoints { get; private set; }

		public OggFile(Stream stream)
		{
			var bytes = ReadAll(stream);
			CueJson = FindCueJson(ReadCommentHeader(bytes));
			CuePoints = CuePoint.ParseCuePointsFromJson(CueJson);
		}

		internal static byte[] ReadAll(Stream stream)
		{
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}

		/// <summary>
		/// Joins the pages of the first logical stream into packets and returns the second packet,
		/// the Vorbis comment header, or null when the file ends first.
		/// </summary>
		private static byte[] ReadCommentHeader(byte[] b)
		{
			var packet = new MemoryStream();
			var packetIndex = 0;
			int? serial = null;
			var pos = 0;
			while (pos + 27 <= b.Length && b[pos] == 'O' && b[pos + 1] == 'g' && b[pos + 2] == 'g' && b[pos + 3] == 'S')
			{
				var pageSerial = b[pos + 14] | (b[pos + 15] << 8) | (b[pos + 16] << 16) | (b[pos + 17] << 24);
				int segments = b[pos + 26];
				var dataPos = pos + 27 + segments;
				if (dataPos > b.Length)
					return null;
				if (serial == null)
					serial = pageSerial;
				for (int i = 0; i < segments; i++)
				{
					int lacing = b[pos + 27 + i];
					if (pageSerial == serial)
					{
						if (dataPos + lacing > b.Length)
							return null;
						packet.Write(b, dataPos, lacing);
						// A lacing value below 255 ends the packet.
						if (lacing < 255)
						{
							if (packetIndex == 1)
								return packet.ToArray();
							packetIndex++;
							packet.SetLength(0);
						}
					}
					dataPos += lacing;
				}
				pos = dataPos;
			}
			return null;
		}

		/// <summary>
		/// The comment header is 0x03 "vorbis", the vendor string and then a count of
		/// "NAME=value" comments, every length little-endian.
		/// </summary>
		private static string FindCueJson(byte[] header)
		{
			if (header == null || header.Length < 7 || header[0] != 3 || Encoding.ASCII.GetString(header, 1, 6) != "vorbis")
				return null;
			var pos = 7;
			int vendorLength;
			if (!ReadInt(header, ref pos, out vendorLength))
				return null;
			pos += vendorLength;
			int count;
			if (!ReadInt(header, ref pos, out count))
				return null;
			for (int i = 0; i < count; i++)
			{
				int length;
				if (!ReadInt(header, ref pos, out length) || length < 0 || pos + length > header.Length)
					return null;
				var comment = Encoding.UTF8.GetString(header, pos, length);
				pos += length;
				var equals = comment.IndexOf('=');
				var value = equals < 0 ? comment : comment.Substring(equals + 1);
				if (value.TrimStart().StartsWith("{"))
					return value;
			}
			return null;
		}

		private static bool ReadInt(byte[] b, ref int pos, out int value)
		{
			value = 0;
			if (pos < 0 || pos + 4 > b.Length)
				return false;
			value = b[pos] | (b[pos + 1] << 8) | (b[pos + 2] << 16) | (b[pos + 3] << 24);
			pos += 4;
			return true;
		}
	}
}
