namespace Imagine.Interface.Framework
{
    /// <summary>
    /// How a book shows that a page can be turned.
    /// </summary>
    public enum PageTurnIndicatorType
    {
        Rectangle,
        Button,
        Curl,
        Arrow,
        FingerSwipe
    }
}
