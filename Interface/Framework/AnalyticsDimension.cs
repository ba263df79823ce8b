namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Custom analytics dimensions; the value of a member is its dimension index. No dimension
    /// is defined in this client.
    /// </summary>
    public enum AnalyticsDimension
    {
    }
}
