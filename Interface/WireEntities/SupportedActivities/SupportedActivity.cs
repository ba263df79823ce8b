namespace Imagine.Interface.WireEntities.SupportedActivities
{
    /// <summary>
    /// An activity the client can run, by its sequence name, with the datasets it has content for.
    /// </summary>
    public class SupportedActivity
    {
        public string Activity { get; set; }

        public string ActivityDescription { get; set; }

        public short[] SupportedDataSetNums { get; set; }
    }
}
