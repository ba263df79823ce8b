using Imagine.Interface.Framework;

namespace Uniject.Impl
{
    /// <summary>
    /// Holds this client's network measurements for the activities to report. The activity
    /// sets the throughput and load time; nothing in the client times the round trips, so they
    /// stay zero (not measured).
    /// </summary>
    public class UnityClientNetworkInfo : IClientNetworkInfo
    {
        public int ApproximateThroughput { get; set; }
        public int LastActivityLoadTime { get; set; }
        public int GetNextActivityRoundTripTime { get; }
        public int ActivityCompletedRoundTripTime { get; }
        public int ManagerRoundTripTime { get; }
    }
}
