namespace QuaviTix.Extensions
{
    /// <summary>
    /// Extension methods on strings. Callers that alias this class use none of its members yet.
    /// </summary>
    public static class StringExtensions
    {
    }
}
