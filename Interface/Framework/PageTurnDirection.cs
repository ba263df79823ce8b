namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Which way a page turns. The book asks for Next and Previous, the page turn animation reads
    /// Forward and Backward: they are the same two ways.
    /// </summary>
    public enum PageTurnDirection
    {
        Backward,
        Forward,
        Next = Forward,
        Previous = Backward
    }
}
