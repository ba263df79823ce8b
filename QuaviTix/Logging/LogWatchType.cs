namespace QuaviTix.Logging
{
    /// <summary>
    /// Specifies the full type of the watched object in a LogWatch message.
    /// </summary>
    public enum LogWatchType
    {
        /// <summary>
        /// Integer values are fixed explicitly; keep them stable when adding watch types.
        /// </summary>
        Char = 0,
        String = 1,
        Integer = 2,
        Float = 3,
        Boolean = 4,
        DateTime = 5,
        Object = 6
    }
}
