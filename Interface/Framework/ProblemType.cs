namespace Imagine.Interface.Framework
{
    /// <summary>
    /// How serious a reported problem is.
    /// </summary>
    public enum ProblemType
    {
        ExpectedUnexpected,
        MightBeAProblem,
        Slow,
        Failing,
        Show588Modal
    }
}
