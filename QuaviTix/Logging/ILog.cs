namespace QuaviTix.Logging
{
    /// <summary>
    /// Represents a log facility.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Name of the log bucket.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Threshold for which messages this log bucket will process.
        /// </summary>
        LogLevel Threshold { get; set; }

        /// <summary>
        /// Whether or not the specified level is enabled for logging
        /// </summary>
        /// <param name="level">If messages at that level should be processed</param>
        /// <returns>Returns <see langword="true"/> if log messages at <paramref name="level"/> should be processed or not.</returns>
        bool IsLevelEnabled(LogLevel level);

        /// <summary>
        /// Whether or not this log destination supports extended log messages.
        /// </summary>
        bool SupportsExtendedLogging { get; }

        /// <summary>
        /// Whether or not this log destination supports raw types such as images (bitmaps).
        /// </summary>
        bool SupportsRawLogging { get; }

        /// <summary>
        /// Processes a message at <paramref name="level"/> for <paramref name="message"/>.
        /// </summary>
        /// <param name="level">What level to log the message at.</param>
        /// <param name="message">The payload of the log message.</param>
        void Log(LogLevel level, object message);

        /// <summary>
        /// Processes a message at <paramref name="level"/> of type <paramref name="type"/> for <paramref name="message"/>.
        /// </summary>
        /// <param name="level">What level to log the message at.</param>
        /// <param name="type">What message classification the message is.</param>
        /// <param name="message">The payload of the log message.</param>
        /// <param name="args">Optional parameters for message formatting.</param>
        /// <seealso cref="LogType"/>
        void LogExtended(LogLevel level, LogType type, object message = null, params object[] args);

        /// <summary>
        /// Log a message that is is known to be a raw object (<see langword="byte[]"/>, <see cref="System.IO.Stream"/> or <see cref="System.Drawing.Bitmap"/>).
        /// </summary>
        /// <param name="entry"></param>
        /// <seealso cref="RawLogEntry"/>
        void LogRaw(RawLogEntry entry);
    }
}
