using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The media servers known for this session and the best one found. A server given as an
    /// override (for example from the launch URL) survives Reset and becomes the best server.
    /// </summary>
    public class MediaServerInfo
    {
        public List<MediaServer> MediaServers { get; private set; } = new List<MediaServer>();
        public string BestMediaServer { get; set; }
        public string MediaServerOverride { get; set; }

        /// <summary>
        /// Forgets the known servers and the best server; the override, if any, becomes the best
        /// server again.
        /// </summary>
        public void Reset()
        {
            MediaServers.Clear();
            BestMediaServer = MediaServerOverride;
        }
    }
}
