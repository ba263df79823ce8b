namespace Imagine.Interface.Framework
{
    /// <summary>
    /// What kind of feedback a question shows.
    /// </summary>
    public enum FeedbackType
    {
        None,
        Summary,
        Graphic
    }
}
