/*
 * Picks an audio file reader for a stream by compression type, returning null for a null stream or
 * for any type other than Ogg and Mp3.
 */
using System.IO;
using QuaviTix;

namespace Imagine.Activities.Media.AudioFiles
{
	/// <summary>
	/// Utility class for creating audio file objects.
	/// </summary>
	public static class IAudioFileCreator
	{
		public static IAudioFile Create(Stream stream, CompressionType compressionType)
		{
			if (stream != null)
			{
				switch (compressionType)
				{
				case CompressionType.Ogg:
					return new OggFile(stream);
				case CompressionType.Mp3:
					return new Mp3File(stream);
				default:
					return null;
				}
			}
			return null;
		}
	}
}
