namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// Saves the running activity's saved data to the cloud, so that the activity can continue
    /// from there.
    /// </summary>
    public class SaveActivityProgressRequest
    {
        public string Activity { get; set; }

        public ActivityCompleted.ActivitySavedData[] ActivitySavedDataCollection { get; set; }
    }
}
