using Imagine.Business.Model;

namespace Imagine.Interface.WireEntities.ActivityCompleted
{
    /// <summary>
    /// Reports a completed activity (scores and saved data) to the cloud for a product.
    /// </summary>
    public class ProcessCompletedActivityRequest
    {
        public string Product { get; set; }

        public CompletedActivityData CompletedActivityData { get; set; }
    }
}
