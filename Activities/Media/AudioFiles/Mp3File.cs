using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Imagine.Activities.Media.AudioFiles
{
	/// <summary>
	/// An MP3 file. The cue JSON is the ID3v2 text or comment frame holding a JSON object
	/// ({"cues":[...]}); a file without one has no cue points.
	/// </summary>
	public class Mp3File : IAudioFile
	{
		public string CueJson { get; private set; }
		public List<CuePoint> CuePoints { get; private set; }

		public Mp3File(Stream stream)
		{
			CueJson = FindCueJson(OggFile.ReadAll(stream));
			CuePoints = CuePoint.ParseCuePointsFromJson(CueJson);
		}

		/// <summary>
		/// Walks the frames of an ID3v2.3 or v2.4 tag at the start of the file. Frame sizes are
		/// synchsafe in v2.4 and plain big-endian in v2.3.
		/// </summary>
		private static string FindCueJson(byte[] b)
		{
			if (b.Length < 10 || b[0] != 'I' || b[1] != 'D' || b[2] != '3')
				return null;
			int version = b[3];
			if (version != 3 && version != 4)
				return null;
			var tagEnd = 10 + Synchsafe(b, 6);
			if (tagEnd > b.Length)
				tagEnd = b.Length;
			var pos = 10;
			// An extended header follows the tag header when flag 0x40 is set.
			if ((b[5] & 0x40) != 0 && pos + 4 <= tagEnd)
				pos += version == 4 ? Synchsafe(b, pos) : 4 + BigEndian(b, pos);
			while (pos + 10 <= tagEnd && b[pos] != 0)
			{
				var id = Encoding.ASCII.GetString(b, pos, 4);
				var size = version == 4 ? Synchsafe(b, pos + 4) : BigEndian(b, pos + 4);
				var dataPos = pos + 10;
				if (size <= 0 || dataPos + size > tagEnd)
					return null;
				if (id[0] == 'T' || id == "COMM")
				{
					var text = DecodeText(b, dataPos, size);
					var start = text.IndexOf('{');
					var end = text.LastIndexOf('}');
					if (start >= 0 && end > start)
						return text.Substring(start, end - start + 1);
				}
				pos = dataPos + size;
			}
			return null;
		}

		/// <summary>
		/// The first byte of a text frame names its encoding: 0 Latin-1, 1 UTF-16 with a byte
		/// order mark, 2 UTF-16 big-endian, 3 UTF-8.
		/// </summary>
		private static string DecodeText(byte[] b, int pos, int size)
		{
			switch (b[pos])
			{
				case 1:
					return size >= 3 && b[pos + 1] == 0xFE && b[pos + 2] == 0xFF
						? Encoding.BigEndianUnicode.GetString(b, pos + 3, size - 3)
						: Encoding.Unicode.GetString(b, pos + 1, size - 1);
				case 2:
					return Encoding.BigEndianUnicode.GetString(b, pos + 1, size - 1);
				case 3:
					return Encoding.UTF8.GetString(b, pos + 1, size - 1);
				default:
					return Encoding.Latin1.GetString(b, pos + 1, size - 1);
			}
		}

		private static int Synchsafe(byte[] b, int pos)
		{
			return ((b[pos] & 0x7F) << 21) | ((b[pos + 1] & 0x7F) << 14) | ((b[pos + 2] & 0x7F) << 7) | (b[pos + 3] & 0x7F);
		}

		private static int BigEndian(byte[] b, int pos)
		{
			return (b[pos] << 24) | (b[pos + 1] << 16) | (b[pos + 2] << 8) | b[pos + 3];
		}
	}
}
