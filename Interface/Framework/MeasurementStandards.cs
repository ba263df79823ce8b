namespace Imagine.Interface.Framework
{
    /// <summary>
    /// What a measurement means and the cutoffs it is graded against. Cutoffs run from best to
    /// worst: optimal, acceptable, suboptimal; anything past the suboptimal cutoff is
    /// unacceptable.
    /// </summary>
    /// <remarks>
    /// The cutoff values of the standard measurements below are working figures chosen for this
    /// client: times in milliseconds, throughput in kilobytes per second.
    /// </remarks>
    public class MeasurementStandards
    {
        public static readonly MeasurementStandards ActivityDownloadMediaTime =
            new MeasurementStandards("activity media download time", "ms", true, 2000, 5000, 10000);

        public static readonly MeasurementStandards TotalActivityLoadTime =
            new MeasurementStandards("total activity load time", "ms", true, 3000, 6000, 12000);

        public static readonly MeasurementStandards MediaThroughput =
            new MeasurementStandards("media throughput", "KB/s", false, 1000, 500, 100);

        public static readonly MeasurementStandards GetNextActivityRoundTrip =
            new MeasurementStandards("get next activity round trip", "ms", true, 500, 1000, 3000);

        public static readonly MeasurementStandards ActivtyCompletedRoundTrip =
            new MeasurementStandards("activity completed round trip", "ms", true, 500, 1000, 3000);

        public static readonly MeasurementStandards ManagerApiRoundTrip =
            new MeasurementStandards("manager API round trip", "ms", true, 500, 1000, 3000);

        public MeasurementStandards(string description, string units, bool lowerIsBetter, int optimalCutoff, int acceptableCutoff, int subOptimalCutoff)
        {
            Description = description;
            Units = units;
            LowerIsBetter = lowerIsBetter;
            OptimalCutoff = optimalCutoff;
            AcceptableCutoff = acceptableCutoff;
            SubOptimalCutoff = subOptimalCutoff;
        }

        public string Description { get; private set; }
        public string Units { get; private set; }
        public bool LowerIsBetter { get; private set; }
        public int OptimalCutoff { get; private set; }
        public int AcceptableCutoff { get; private set; }
        public int SubOptimalCutoff { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} ({1}): {2} is better; optimal {3}, acceptable {4}, suboptimal {5}.",
                Description, Units, LowerIsBetter ? "lower" : "higher", OptimalCutoff, AcceptableCutoff, SubOptimalCutoff);
        }
    }
}
