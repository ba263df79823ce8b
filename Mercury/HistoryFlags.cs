namespace Imagine.Mercury
{
    /// <summary>
    /// Represents the potential history flags.
    /// </summary>
    public enum HistoryFlags
    {
        /// <summary>
        /// Save comes first, so a default HistoryFlags value is Save.
        /// </summary>
        Save,
        Clear,
        Ignore
    }
}
