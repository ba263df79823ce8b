/*
 * Holds the session time and the prescribed session time, start and end times, a product tag and a
 * status.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// What a session heartbeat reports.
    /// </summary>
    public class HeartbeatData
    {
        public int SessionTime { get; set; }
        public int PrescribedSessionTime { get; set; }
        /// <summary>
        /// Start and end times are strings, so their format is set by whoever fills them in.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string ProductTag { get; set; }
        public string Status { get; set; }
    }
}
