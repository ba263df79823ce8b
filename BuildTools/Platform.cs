namespace Imagine.BuildTools
{
    /// <summary>
    /// Declared in Imagine.BuildTools, so callers need that namespace, not QuaviTix.
    /// </summary>
    public enum Platform
    {
        Mobile,
        PC
    }
}
