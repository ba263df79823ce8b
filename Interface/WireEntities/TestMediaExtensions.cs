using System.Collections.Generic;
using System.Linq;
using Imagine.Data.Static;

namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// The names of the media of one kind in a media list, in list order. A missing (null) list
    /// gives an empty list, since the data leaves MediaItems null when there are none.
    /// </summary>
    public static class TestMediaExtensions
    {
        public static List<string> GetAudioNames(this List<TestMedia> mediaItems)
        {
            return GetNamesOfType(mediaItems, TestMediaType.Audio, TestMediaType.AudioName);
        }

        public static List<string> GetGraphicNames(this List<TestMedia> mediaItems)
        {
            return GetNamesOfType(mediaItems, TestMediaType.Image, TestMediaType.GraphicName);
        }

        /// <summary>
        /// Videos come as "Clip" (audio/video file) items.
        /// </summary>
        public static List<string> GetVideoNames(this List<TestMedia> mediaItems)
        {
            return GetNamesOfType(mediaItems, TestMediaType.Clip, TestMediaType.VideoName);
        }

        private static List<string> GetNamesOfType(List<TestMedia> mediaItems, params TestMediaType[] types)
        {
            if (mediaItems == null)
            {
                return new List<string>();
            }
            var typeNames = types.Select(type => type.ToString()).ToList();
            return mediaItems.Where(item => typeNames.Contains(item.MediaType)).Select(item => item.MediaName).ToList();
        }
    }
}
