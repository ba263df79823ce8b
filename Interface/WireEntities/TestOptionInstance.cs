namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// One option of an answered question: how often it was clicked, whether it was picked and
    /// the milliseconds from the question's start to the pick.
    /// </summary>
    public class TestOptionInstance
    {
        public string TestOptionId { get; set; }

        public int ClickCount { get; set; }

        public bool IsSelected { get; set; }

        public int ResponseLatency { get; set; }
    }
}
