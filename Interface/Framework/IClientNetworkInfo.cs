namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Network measurements of this client, in milliseconds, and its approximate throughput.
    /// Zero means not measured.
    /// </summary>
    public interface IClientNetworkInfo
    {
        int ApproximateThroughput { get; set; }
        int LastActivityLoadTime { get; set; }
        int GetNextActivityRoundTripTime { get; }
        int ActivityCompletedRoundTripTime { get; }
        int ManagerRoundTripTime { get; }
    }
}
