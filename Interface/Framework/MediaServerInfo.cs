using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The media servers known for this session and the best one found. A server given as an
    /// override (for example from the launch URL) survives Reset as a known server, so the media
    /// server chooser tries it first.
    /// </summary>
    public class MediaServerInfo
    {
        public List<MediaServer> MediaServers { get; private set; } = new List<MediaServer>();
        public string BestMediaServer { get; set; }
        public string MediaServerOverride { get; set; }

        /// <summary>
        /// Forgets the known servers and the best server; the override, if any, is known again.
        /// </summary>
        public void Reset()
        {
            MediaServers.Clear();
            BestMediaServer = null;
            if (!string.IsNullOrEmpty(MediaServerOverride))
            {
                MediaServers.Add(new MediaServer { Url = MediaServerOverride });
            }
        }
    }
}
