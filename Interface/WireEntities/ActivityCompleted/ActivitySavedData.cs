namespace Imagine.Interface.WireEntities.ActivityCompleted
{
    /// <summary>
    /// One key/value pair that an activity saved, sent to the cloud with its progress.
    /// </summary>
    public class ActivitySavedData
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
