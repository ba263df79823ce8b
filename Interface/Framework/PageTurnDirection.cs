namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Which way a page turns.
    /// </summary>
    public enum PageTurnDirection
    {
        Backward,
        Next,
        Previous,
        Forward
    }
}
