namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A page shown as feedback, and where on it.
    /// </summary>
    public class UWIRFeedbackPage
    {
        public int PageNumber { get; set; }
        public int Box { get; set; }
        public int Line { get; set; }
        public bool HasFeedbackGraphic { get; set; }
    }
}
