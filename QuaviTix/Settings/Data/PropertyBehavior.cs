namespace QuaviTix.Settings.Data
{
    /// <summary>
    /// Specifies what action the settings engine should take when an event on this property occurs.
    /// </summary>
    public enum PropertyBehavior
    {
        /// <summary>
        /// Do nothing; there is no local copy to use.
        /// </summary>
        UseLocal,
        /// <summary>
        /// Property has been retrieved from the remote source but local value has not been updated.
        /// </summary>
        UseRemoteKeepLocal,
        /// <summary>
        /// Property has been retrieved from the remote source and local value has been updated to match.
        /// </summary>
        UseRemoteReplaceLocal
    }
}
