namespace QuaviTix.Web
{
    /// <summary>
    /// Parameters the application was launched with, read by name.
    /// </summary>
    public interface IApplicationParameters
    {
        /// <summary>
        /// Null when the parameter is missing or is not text.
        /// </summary>
        string GetString(string key);

        /// <summary>
        /// False when the parameter is missing.
        /// </summary>
        bool GetBoolean(string key);

        void DeleteKey(string key);

        bool HasKey(string key);
    }
}
